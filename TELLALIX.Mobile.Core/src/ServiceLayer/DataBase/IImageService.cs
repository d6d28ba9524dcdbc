/*
 * Creates document images, gets their public URL and syncs them; unlike its neighbours it does not
 * extend IDataBaseService.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ViewModels;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface IImageService
    {
        void CreateImage(int documentId, DocumentPageViewModel model);

        string GetPublicUrl(int id);

        bool SyncImages();
    }
}
