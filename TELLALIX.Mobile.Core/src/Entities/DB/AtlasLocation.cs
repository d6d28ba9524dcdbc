/*
 * Maps one row of the SQLite "Location" table through SQLite.Net attributes. Latitude and
 * longitude are doubles, and every other field is kept as a string. Some property names differ
 * from their column names, so SQL written by hand must use the names given in the Column
 * attributes.
 */
using SQLite.Net.Attributes;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    /// <summary>
    /// The table is named "Location", not after the class.
    /// </summary>
    [Table("Location")]
    public class AtlasLocation : BaseEntity
    {

        [Column("Latitude")]
        public double Latitude { get; set; }

        /// <summary>
        /// The property is spelled Longtitude, but it reads and writes the Longitude column.
        /// </summary>
        [Column("Longitude")]
        public double Longtitude { get; set; }


        [Column("Address1")]
        public string Address1 { get; set; }

        [Column("Address2")]
        public string Address2 { get; set; }

        [Column("Atm")]
        public string Atm { get; set; }

        [Column("BulkDef")]
        public string BulkDef { get; set; }

        [Column("City")]
        public string City { get; set; }

        [Column("Cng")]
        public string Cng { get; set; }

        [Column("CngFastFill")]
        public string CngFastFill { get; set; }

        [Column("Country")]
        public string Country { get; set; }

        [Column("DieselPumps")]
        public string DieselPumps { get; set; }

        [Column("Exit")]
        public string Exit { get; set; }

        [Column("Facilities")]
        public string Facilities { get; set; }

        [Column("Fax")]
        public string Fax { get; set; }

        /// <summary>
        /// Stored in the DieselLanes column, although the property is called Fuellanes.
        /// </summary>
        [Column("DieselLanes")]
        public string Fuellanes { get; set; }

        /// <summary>
        /// The ImageCode column backs the Image property.
        /// </summary>
        [Column("ImageCode")]
        public string Image { get; set; }

        [Column("Interstate")]
        public string Interstate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Notes")]
        public string Notes { get; set; }

        [Column("Notes2")]
        public string Notes2 { get; set; }

        /// <summary>
        /// The column is OvernightParking, and the property spells it OverNightParking.
        /// </summary>
        [Column("OvernightParking")]
        public string OverNightParking { get; set; }

        [Column("ParkingNotes")]
        public string ParkingNotes { get; set; }

        [Column("ParkingSpaces")]
        public string ParkingSpaces { get; set; }

        [Column("Phone")]
        public string Phone { get; set; }

        [Column("PostalCode")]
        public string PostalCode { get; set; }

        [Column("Scales")]
        public string Scales { get; set; }

        [Column("ServiceBays")]
        public string ServiceBays { get; set; }

        [Column("Showers")]
        public string Showers { get; set; }

        [Column("State")]
        public string State { get; set; }

        /// <summary>
        /// Queries must filter on the Tags column, not on TagsField.
        /// </summary>
        [Column("Tags")]
        public string TagsField { get; set; }

        [Column("TireRepair")]
        public string TireRepair { get; set; }

        [Column("TruckWash")]
        public string TruckWash { get; set; }

        [Column("Type")]
        public string Type { get; set; }

        [Column("Website")]
        public string Website { get; set; }

        [Column("ReserveNumber")]
        public string ReserveNumber { get; set; }

        [Column("RecentPrice")]
        public string RecentPrice { get; set; }
    }
}
