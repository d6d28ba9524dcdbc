namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using TELLALIX.Mobile.Core.AccessLayer.DataBase;
    using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
    using TELLALIX.Mobile.Core.BusinessLayer;
    using TELLALIX.Mobile.Core.Entities.Convertor;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.ServiceLayer.Web;
    using TELLALIX.Mobile.Core.Utility.Extensions;
    using TELLALIX.Mobile.Core.ViewModels;

    /// <summary>
    /// Provides document services.
    /// </summary>
    public class DocumentService : IDocumentService, IDataBaseService
    {
        #region Fields
        /// <summary>
        /// The web API
        /// </summary>
        private readonly IDocumentContract _webApi;

        /// <summary>
        /// The data access
        /// </summary>
        private readonly IDocumentDataAccess _dataAccess;

        /// <summary>
        /// The logged user
        /// </summary>
        private readonly ILoggedUser _loggedUser;

        /// <summary>
        /// The image service
        /// </summary>
        private readonly IImageService _imageService;

        /// <summary>
        /// The document sync service
        /// </summary>
        private readonly IDocumentSyncService _docSync;

        /// <summary>
        /// The image sync service
        /// </summary>
        private readonly IImageSyncService _imageSync;

        /// <summary>
        /// The image data access
        /// </summary>
        private readonly IImageDataAccess _imageDataAccess;

        /// <summary>
        /// The current location
        /// </summary>
        private readonly ICurrentLocation _currentLocation;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentService"/> class.
        /// </summary>
        /// <param name="webApi">The web API.</param>
        /// <param name="dataAccess">The data access.</param>
        /// <param name="imageService">The image service.</param>
        /// <param name="loggedUser">The logged user.</param>
        /// <param name="docSync">The document sync.</param>
        /// <param name="imageSync">The image sync.</param>
        /// <param name="imageDataAccess">The image data access.</param>
        /// <param name="currentLocation">The current location.</param>
        public DocumentService(
            IDocumentContract webApi,
            IDocumentDataAccess dataAccess,
            IImageService imageService,
            ILoggedUser loggedUser,
            IDocumentSyncService docSync,
            IImageSyncService imageSync,
            IImageDataAccess imageDataAccess,
            ICurrentLocation currentLocation)
        {
            this._webApi = webApi;
            this._dataAccess = dataAccess;
            this._loggedUser = loggedUser;
            this._imageService = imageService;
            this._docSync = docSync;
            this._imageSync = imageSync;
            this._imageDataAccess = imageDataAccess;
            this._currentLocation = currentLocation;
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Loads the documents list.
        /// </summary>
        /// <returns>The collection of local documents</returns>
        public IEnumerable<Document> LoadDocumentsList()
        {
            return
                this._dataAccess.SelectAll()
                    .Where(x => !x.Deleted)
                    .Select(x => DocumentConverter.ToDTO(x))
                    .OrderByDescending(x => x.CreatedAt);
        }

        /// <summary>
        /// Creates the new document.
        /// </summary>
        /// <param name="createDocumentViewModel">The create document view model.</param>
        /// <param name="images">The images.</param>
        /// <returns>True if document was successfully created, false otherwise</returns>
        public bool CreateNewDocument(CreateDocumentViewModel createDocumentViewModel, IEnumerable<DocumentPageViewModel> images)
        {
            try
            {
                var doc = new Document
                              {
                                  Id = -1,
                                  ActualWeight = createDocumentViewModel.ActualWeight,
                                  Amount = createDocumentViewModel.Amount,
                                  DocumentType = createDocumentViewModel.DocumentType,
                                  Gallons = createDocumentViewModel.Gallons,
                                  Odometer = createDocumentViewModel.Odometer,
                                  Remarks = createDocumentViewModel.Remarks,
                                  SignatureName = createDocumentViewModel.SignatureName,
                                  UserId = this._loggedUser.User.Id,
                                  Date = DateTime.UtcNow,
                                  CreatedAt = DateTime.UtcNow,
                                  UpdatedAt = DateTime.UtcNow,
                                  TripOrderId = createDocumentViewModel.TripOrderId,
                                  Guid = Guid.NewGuid(),
                                  LocationLat = this._currentLocation.Location.Lat,
                                  LocationLng = this._currentLocation.Location.Lng
                              };

                var item = DocumentConverter.ToEntity(doc);
                item.SyncType = Entities.DB.SyncType.Created;
                this._dataAccess.Insert(item);

                foreach (DocumentPageViewModel image in images)
                {
                    this._imageService.CreateImage(item.Id, image);
                }

                return true;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Deletes the document.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        public void DeleteDocument(int documentId)
        {
            Entities.DB.Document local = this._dataAccess.Select(documentId);
            if (local == null)
            {
                return;
            }

            local.Deleted = true;
            local.UpdatedAt = DateTime.UtcNow;
            this._dataAccess.Delete(local, true);
            this._docSync.PerformLightSyncAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Shares the documents with user.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="documents">The documents.</param>
        /// <returns>True if documents have been succesfully shared, false otherwise</returns>
        public bool ShareDocumentsWithUser(string email, List<Document> documents)
        {
            try
            {
                this._docSync.PerformLightSync();
                this._imageSync.PerformLightSync();

                IEnumerable<int> ids = documents.Select(x => x.Id);
                var response = this._webApi.ShareDocuments(email, ids);
                if (response)
                {
                    ("Successfully shared " + documents.Count + (documents.Count > 1 ? " documents" : " document") + " with " + email).ToastAsync();
                }

                return response;
            }
            catch (Exception ex)
            {
                ex.Log();
                ("An error occurred while sharing documents. Please try again later.").ToastAsync();

                return false;
            }
        }

        /// <summary>
        /// Synchronizes the documents.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if sync succeeded, otherwise <c>false</c>.
        /// </returns>
        public bool SyncDocuments()
        {
            bool result = this._docSync.PerformLightSync();
            result = result && this._imageSync.PerformLightSync();
            return result;
        }

        /// <summary>
        /// Synchronizes the documents asynchronously.
        /// </summary>
        /// <returns>Task of bool</returns>
        public Task<bool> SyncDocumentsAsync()
        {
            return Task.Factory.StartNew(() => this.SyncDocuments());
        }

        /// <summary>
        /// Gets the page count.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        /// <returns>The page count.</returns>
        public int GetPageCount(int documentId)
        {
            return this._imageDataAccess.SelectAll().Count(x => x.DocumentId == documentId);
        }

        #endregion
    }
}
