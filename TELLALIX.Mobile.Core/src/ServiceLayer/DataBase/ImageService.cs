namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    using System;

    using TELLALIX.Mobile.Core.AccessLayer.DataBase;
    using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
    using TELLALIX.Mobile.Core.BusinessLayer;
    using TELLALIX.Mobile.Core.Entities.Convertor;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.ServiceLayer.Web;
    using TELLALIX.Mobile.Core.ViewModels;

    /// <summary>
    /// Provides image service.
    /// </summary>
    public class ImageService : IImageService
    {
        #region Fields
        /// <summary>
        /// The data access
        /// </summary>
        private readonly IImageDataAccess _dataAccess;

        /// <summary>
        /// The web API
        /// </summary>
        private readonly IImageContract _webApi;

        /// <summary>
        /// The logged user
        /// </summary>
        private readonly ILoggedUser _loggedUser;

        /// <summary>
        /// The synchronize service
        /// </summary>
        private readonly IImageSyncService _syncService;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageService"/> class.
        /// </summary>
        /// <param name="dataAccess">The data access.</param>
        /// <param name="webApi">The web API.</param>
        /// <param name="loggedUser">The logged user.</param>
        /// <param name="syncService">The synchronize service.</param>
        public ImageService(IImageDataAccess dataAccess, IImageContract webApi, ILoggedUser loggedUser, IImageSyncService syncService)
        {
            this._dataAccess = dataAccess;
            this._webApi = webApi;
            this._loggedUser = loggedUser;
            this._syncService = syncService;
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Creates the image.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        /// <param name="model">The model.</param>
        public void CreateImage(int documentId, DocumentPageViewModel model)
        {
            var img = new Image
                          {
                              Id = -1,
                              Date = DateTime.Now,
                              CreatedAt = DateTime.Now,
                              UpdatedAt = DateTime.Now,
                              DocumentId = documentId,
                              PageNumber = model.PageNumber,
                              LocalPath = model.ImgSrc,
                              UserId = this._loggedUser.User.Id,
                              ImageType = "Other",
                              Guid = Guid.NewGuid()
                          };

            var item = ImageConverter.ToEntity(img);
            item.SyncType = Entities.DB.SyncType.Created;
            this._dataAccess.Insert(item);
        }

        /// <summary>
        /// Gets the public URL.
        /// </summary>
        /// <param name="id">The document identifier.</param>
        /// <returns>URL of document if succesful.</returns>
        public string GetPublicUrl(int id)
        {
            return this._webApi.GetPublicUrl(id).ImageUrl;
        }

        /// <summary>
        /// Synchronizes the images.
        /// </summary>
        /// <returns>True if synchronization succeeded, false otherwise</returns>
        public bool SyncImages()
        {
            return this._syncService.PerformLightSync();
        }

        #endregion
    }
}
