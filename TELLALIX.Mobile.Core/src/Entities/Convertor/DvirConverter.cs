/*
 * Converts vehicle inspection records between the database Dvir entity and the VehicleInspection
 * DTO. The same set of fields is copied in both directions, so a round trip keeps them. Neither
 * method checks for null input.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class DvirConverter
    {
        /// <summary>
        /// Reads defects, remarks and location from the stored row. The row's NeedSync is not read.
        /// </summary>
        public static VehicleInspection ToDto(this DB.Dvir item)
        {
            return new VehicleInspection
            {
                Guid = item.Guid,
                SyncType = item.SyncType,
                DriverId = item.DriverId,
                Date = item.Date,
                Id = item.Id,
                Remarks = item.Remarks,
                City = item.City,
                State = item.State,
                TrailerDefects = item.TrailerDefects,
                TrailerNumber = item.TrailerNumber,
                VehicleDefects = item.VehicleDefects,
                VehicleNumber = item.VehicleNumber,
                Created = item.Created,
                CreatedBy = item.CreatedBy,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy
            }; 
        }

        /// <summary>
        /// Creates a fresh entity, so NeedSync is left unassigned. Id comes from the DTO instead of
        /// the base entity's -1 default, so the DTO's Id decides which row the entity stands for.
        /// </summary>
        public static DB.Dvir ToEntity(this VehicleInspection item)
        {
            return new DB.Dvir
            {
                Guid = item.Guid,
                SyncType = item.SyncType,
                DriverId = item.DriverId,
                Date = item.Date,
                Id = item.Id,
                Remarks = item.Remarks,
                City = item.City,
                State = item.State,
                TrailerDefects = item.TrailerDefects,
                TrailerNumber = item.TrailerNumber,
                VehicleDefects = item.VehicleDefects,
                VehicleNumber = item.VehicleNumber,
                Created = item.Created,
                CreatedBy = item.CreatedBy,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy
            };
        }
    }
}
