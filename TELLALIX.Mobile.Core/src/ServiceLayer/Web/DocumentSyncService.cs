/*
 * Synchronizes documents through the shared light sync under the marker name "Documents",
 * converting rows with ToDTO and ToEntity. After the server gives a created document a new id, it
 * also rewrites the image rows that refer to that document. This keeps their DocumentId matching
 * the row that now exists locally.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class DocumentSyncService : LightEntitySyncService<DB.Document, DTO.Document>, IDocumentSyncService
    {
        /// <summary>
        /// Image rows are changed here because they point at documents through DocumentId.
        /// </summary>
        private readonly IImageDataAccess _imageDataAccess;

        public DocumentSyncService(IDocumentDataAccess dataAccess, IDocumentContract contract, IAppConfigurationService appConfig, IImageDataAccess imageDataAccess)
            : base(dataAccess, contract, appConfig, "Documents")
        {
            _imageDataAccess = imageDataAccess;
        }

        protected override DTO.Document ToDto(DB.Document item)
        {
            return item.ToDTO();
        }

        protected override DB.Document ToEntity(DTO.Document item)
        {
            return item.ToEntity();
        }

        /// <summary>
        /// Points the document's pages at the id the server gave it, so they are sent with it.
        /// </summary>
        protected override void OnIdChanged(int localId, int serverId)
        {
            // Called by SendCreated after the document row was reinserted under serverId. For
            // example, images with DocumentId 5 are saved with 1207. When no image refers to the
            // document, nothing changes.
            foreach (var image in _imageDataAccess.SelectWhere(x => x.DocumentId == localId))
            {
                image.DocumentId = serverId;
                _imageDataAccess.Update(image, false);
            }
        }
    }
}
