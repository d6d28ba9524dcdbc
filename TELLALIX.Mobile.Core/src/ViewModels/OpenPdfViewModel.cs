/*
 * Stores the file name given to Init, empty by default, and exposes it read-only as FileName.
 */
namespace TELLALIX.Mobile.Core.ViewModels
{
    public class OpenPdfViewModel : BaseViewModel
    {
        private string _fileName;

        public void Init(string fileName = "")
        {
            _fileName = fileName;
        }

        public string FileName { get { return _fileName; } }
    }
}
