// Part of the stand-in for the platform PDF writer (IPdfGenerator): lays out lines of text and drawing
// operators on Letter pages and writes them as a minimal PDF file (Helvetica, no compression).
namespace Stubs.Platform
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal class PdfDocument
    {
        public const float Width = 612;
        public const float Height = 792;
        public const float Margin = 40;
        private const float LineHeight = 14;

        private readonly List<StringBuilder> _pages = new List<StringBuilder>();
        private float _y;

        /// <summary>Writes a line of text below the last one, on a new page when this one is full.</summary>
        public void Line(string text, float size = 10)
        {
            var y = Reserve(LineHeight);
            Draw(F("BT /F1 {0} Tf {1} {2} Td ({3}) Tj ET\n", size, Margin, y + 3, Escape(text)));
        }

        /// <summary>Takes a band of the given height below the last line; returns the band's bottom.</summary>
        public float Reserve(float height)
        {
            if (_pages.Count == 0 || _y - height < Margin)
            {
                _pages.Add(new StringBuilder());
                _y = Height - Margin;
            }
            _y -= height;
            return _y;
        }

        /// <summary>Makes the next line start a new page.</summary>
        public void EndPage()
        {
            _y = Margin;
        }

        /// <summary>Adds content-stream operators to the current page.</summary>
        public void Draw(string operators)
        {
            _pages[_pages.Count - 1].Append(operators);
        }

        public static string F(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public byte[] ToBytes()
        {
            if (_pages.Count == 0)
            {
                Reserve(0);
            }
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var kids = new StringBuilder();
            foreach (var page in _pages)
            {
                kids.Append(F("{0} 0 R ", objects.Count + 1));
                objects.Add(F("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    Width, Height, objects.Count + 2));
                objects.Add(F("<< /Length {0} >>\nstream\n{1}endstream", Encoding.Latin1.GetByteCount(page.ToString()), page));
            }
            objects[1] = F("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids, _pages.Count);

            var pdf = new MemoryStream();
            var offsets = new List<long>();
            Write(pdf, "%PDF-1.4\n");
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                Write(pdf, F("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
            }
            var xref = pdf.Length;
            Write(pdf, F("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1));
            offsets.ForEach(offset => Write(pdf, F("{0:D10} 00000 n \n", offset)));
            Write(pdf, F("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref));
            return pdf.ToArray();
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Escape(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
