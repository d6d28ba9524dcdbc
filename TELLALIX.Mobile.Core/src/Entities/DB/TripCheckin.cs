/*
 * Stores a check-in row: flat latitude, longitude and accuracy, an int check-in type, notes, an
 * odometer reading, and the driver, trip and poi ids.
 */
namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class TripCheckin : BaseEntityWithModifyAndCreatedStamps
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Accuracy { get; set; }

        public int CheckInType { get; set; }
        public string Notes { get; set; }
        public int DriverId { get; set; }
        public int TripId { get; set; }

        public int PoiId { get; set; }

        public decimal? Odometer { get; set; }
    }
}
