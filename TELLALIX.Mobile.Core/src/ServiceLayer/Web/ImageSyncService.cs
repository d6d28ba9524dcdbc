/*
 * Synchronizes document page images under the marker name "Images" with the shared flow. Creation
 * goes through the image contract's upload call instead of the generic create; updates, deletes
 * and receiving still use the base contract calls.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class ImageSyncService : LightEntitySyncService<DB.Image, DTO.Image>, IImageSyncService
    {
        /// <summary>
        /// Kept beside the base's copy because UploadImage exists only on IImageContract; both
        /// fields hold the same object.
        /// </summary>
        private readonly IImageContract _contract;

        public ImageSyncService(IImageDataAccess dataAccess, IImageContract contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "Images")
        {
            _contract = contract;
        }

        protected override DTO.Image ToDto(DB.Image item)
        {
            return item.ToDTO();
        }

        protected override DB.Image ToEntity(DTO.Image item)
        {
            return item.ToEntity();
        }

        /// <summary>
        /// A new page goes to the server with its picture file.
        /// </summary>
        protected override DTO.Image Create(DTO.Image item)
        {
            // A null reply counts as a failed send in SendCreated. The returned Id decides whether
            // the row is re-keyed.
            return _contract.UploadImage(item);
        }
    }
}
