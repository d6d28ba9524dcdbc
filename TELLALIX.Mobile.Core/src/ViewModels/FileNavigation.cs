namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Navigation values of a screen opened on a file: named as its Init parameter.
    /// </summary>
    public class FileNavigation
    {
        public FileNavigation(string fileName)
        {
            this.fileName = fileName;
        }

        public string fileName { get; private set; }
    }
}
