/*
 * Extends the image entity contract with an upload call and a lookup of a public URL by image id.
 */
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IImageContract : IEntityContract<Core.Entities.DTO.Image>
    {
        Image UploadImage(Image image);

        ImageUrlResponse GetPublicUrl(int id);
    }
}
