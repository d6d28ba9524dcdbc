using System.Collections.Generic;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ViewModels;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    /// <summary>
    /// Service contract for the document domain.
    /// </summary>
    public interface IDocumentService : IDataBaseService
    {
        /// <summary>
        /// Loads the list of documents for the logged user.
        /// </summary>
        /// <returns>Enumeration of documents.</returns>
        IEnumerable<Document> LoadDocumentsList();

        bool CreateNewDocument(CreateDocumentViewModel createDocumentViewModel, IEnumerable<DocumentPageViewModel> images);

        void DeleteDocument(int documentId);

        bool ShareDocumentsWithUser(string email, List<Document> documents);

        /// <summary>
        /// Sync Documents and Images
        /// </summary>
        /// <returns>Flag for validate if documents are syncronize</returns>
        bool SyncDocuments();

        /// <summary>
        /// Sync Documents and Images Async
        /// </summary>
        /// <returns>Flag for validate if documents are syncronize</returns>
        Task<bool> SyncDocumentsAsync();

        int GetPageCount(int documentId);
    }
}
