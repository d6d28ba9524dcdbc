/*
 * Extension methods that copy a document field by field between its stored form, DB.Document, and
 * its transfer form, the DTO Document. Both directions map the same seventeen properties. The
 * stored form's Deleted flag and the BaseEntity stamps Created, CreatedBy, Modified and ModifiedBy
 * are not among them.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class DocumentConverter
    {
        /// <summary>
        /// item must not be null, since its members are read directly. A deleted stored document
        /// still converts, because the DTO has no place for the flag.
        /// </summary>
        public static Document ToDTO(this DB.Document item)
        {
            return new Document
            {
                Guid = item.Guid,
                SyncType = item.SyncType,
                Id = item.Id,
                UserId = item.UserId,
                DocumentType = item.DocumentType,
                Date = item.Date,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt,
                TripOrderId = item.TripOrderId,
                ActualWeight = item.ActualWeight,
                Amount = item.Amount,
                Gallons = item.Gallons,
                Odometer = item.Odometer,
                Remarks = item.Remarks,
                SignatureName = item.SignatureName,
                LocationLat = item.LocationLat,
                LocationLng = item.LocationLng
            };
        }

        /// <summary>
        /// The new entity's Deleted stays false, so a round trip from entity to DTO and back clears
        /// the flag.
        /// </summary>
        public static DB.Document ToEntity(this Document item)
        {
            return new DB.Document
            {
                Guid = item.Guid,
                SyncType = item.SyncType,
                Id = item.Id,
                UserId = item.UserId,
                DocumentType = item.DocumentType,
                Date = item.Date,
                CreatedAt = item.CreatedAt,
                UpdatedAt = item.UpdatedAt,
                TripOrderId = item.TripOrderId,
                ActualWeight = item.ActualWeight,
                Amount = item.Amount,
                Gallons = item.Gallons,
                Odometer = item.Odometer,
                Remarks = item.Remarks,
                SignatureName = item.SignatureName,
                LocationLat = item.LocationLat,
                LocationLng = item.LocationLng
            };
        }
    }
}
