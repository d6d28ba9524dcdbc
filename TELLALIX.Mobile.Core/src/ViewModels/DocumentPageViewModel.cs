namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// One page of a document being created: the picture taken and its place in the document.
    /// </summary>
    public class DocumentPageViewModel
    {
        public int PageNumber { get; set; }

        public string ImgSrc { get; set; }
    }
}
