/*
 * Stores a point of interest: its name, street, city, state and zip as strings, and latitude and
 * longitude as doubles.
 */
namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class Poi : BaseEntity
    {
        public string PoiName { get; set; }
        public string PoiAddress1 { get; set; }
        public string PoiCity { get; set; }
        public string PoiSt { get; set; }
        public string PoiZipCode { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
