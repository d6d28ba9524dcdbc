// Stand-in for the app's own backend: the PDF renderer is not rebuilt; this writes plain text lines into a bare PDF 1.4 file.
using System.Text;

namespace Backend;

/// <summary>
/// Splits the lines into pages of 54. Page i is object 4+2i and its stream is 5+2i. Escape keeps
/// every character ASCII, so character counts serve as the xref byte offsets.
/// </summary>
static class Pdf
{
    const int LinesPerPage = 54;

    public static byte[] Build(IReadOnlyList<string> lines)
    {
        var pages = lines.Chunk(LinesPerPage).ToList();
        if (pages.Count == 0) pages.Add(Array.Empty<string>());
        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>"
        };
        for (var i = 0; i < pages.Count; i++)
        {
            var text = new StringBuilder("BT /F1 9 Tf 40 752 Td 13 TL\n");
            foreach (var line in pages[i]) text.Append('(').Append(Escape(line)).Append(") Tj T*\n");
            text.Append("ET");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
            objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
        }
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    static string Escape(string line) =>
        new string(line.Select(c => c is >= ' ' and <= '~' ? c : '?').ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
