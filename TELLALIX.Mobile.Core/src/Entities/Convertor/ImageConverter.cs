/*
 * Extension methods copying an image between its stored form, DB.Image, and its transfer form, the
 * DTO Image, with the same eleven properties each way. The BaseEntity stamps Created, CreatedBy,
 * Modified and ModifiedBy are not copied, so these methods leave them unset.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class ImageConverter
    {
        /// <summary>
        /// item must not be null; its members are read without a check.
        /// </summary>
        public static Image ToDTO(this DB.Image item)
        {
            return new Image
            {
                Guid = item.Guid,
                SyncType = item.SyncType,
                Id = item.Id,
                UserId = item.UserId,
                DocumentId = item.DocumentId,
                PageNumber = item.PageNumber,
                ImageType = item.ImageType,
                LocalPath = item.LocalPath,
                Date = item.Date,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt
            };
        }

        public static DB.Image ToEntity(this Image item)
        {
            return new DB.Image
            {
                Guid = item.Guid,
                SyncType = item.SyncType,
                Id = item.Id,
                UserId = item.UserId,
                DocumentId = item.DocumentId,
                PageNumber = item.PageNumber,
                ImageType = item.ImageType,
                LocalPath = item.LocalPath,
                Date = item.Date,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt
            };
        }
    }
}
