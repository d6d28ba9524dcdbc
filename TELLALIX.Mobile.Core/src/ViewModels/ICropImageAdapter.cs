/*
 * Image crop and save by file name, the saved content read from a stream.
 */
using System.IO;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public interface ICropImageAdapter
    {
        void CropImage(string filename);
        void SaveImage(Stream stream, string filename);
    }
}
