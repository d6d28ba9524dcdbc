// Stand-in for the Android app's file storage (IFileService): PDFs, the signature picture and images in a folder.
namespace Stubs.Platform
{
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class FileService : IFileService
    {
        private readonly string _pdfDirectory;
        private readonly string _signaturePath;

        /// <param name="folder">The folder that holds the files (created when missing).</param>
        public FileService(string folder)
        {
            _pdfDirectory = Directory.CreateDirectory(Path.Combine(folder, "Pdf")).FullName;
            ImagesDirectory = Directory.CreateDirectory(Path.Combine(folder, "Images")).FullName;
            _signaturePath = Path.Combine(Path.GetFullPath(folder), "signature.png");
        }

        public string ImagesDirectory { get; private set; }

        public string SavePdf(byte[] byteArray, string fileName)
        {
            var path = Path.Combine(_pdfDirectory, fileName);
            File.WriteAllBytes(path, byteArray);
            return path;
        }

        public bool DeleteAllPdf()
        {
            foreach (var file in Directory.GetFiles(_pdfDirectory, "*.pdf"))
            {
                File.Delete(file);
            }
            return true;
        }

        public byte[] LoadSignature()
        {
            return File.Exists(_signaturePath) ? File.ReadAllBytes(_signaturePath) : null;
        }

        public void SaveSignature(byte[] bytes)
        {
            File.WriteAllBytes(_signaturePath, bytes);
        }

        public void DeleteSignature()
        {
            File.Delete(_signaturePath);
        }

        public string BuildPathForImage(string filename)
        {
            return Path.Combine(ImagesDirectory, filename);
        }
    }
}
