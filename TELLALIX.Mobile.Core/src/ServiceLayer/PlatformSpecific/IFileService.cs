/*
 * File storage contract: PDFs saved from bytes, one signature blob loaded, saved or deleted, and
 * image paths.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{


    public interface IFileService
    {
        string SavePdf(byte[] byteArray, string fileName);

        bool DeleteAllPdf();

        byte[] LoadSignature();

        void SaveSignature(byte[] bytes);

        void DeleteSignature();

        string ImagesDirectory { get; }
        string BuildPathForImage(string filename);
    }
}
