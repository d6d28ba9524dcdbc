/*
 * Row of the City table; the property Longtitude reads the Longitude column.
 */
using SQLite.Net.Attributes;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    [Table("City")]
    public class AtlasCity : BaseEntity
    {
        [Column("City")]
        public string City { get; set; }

        [Column("State")]
        public string State { get; set; }

        [Column("Latitude")]
        public double Latitude { get; set; }

        [Column("Longitude")]
        public double Longtitude { get; set; }

        /// <summary>
        /// City "Denver" with State "CO" gives "Denver, CO"; with State null or empty it gives just
        /// "Denver".
        /// </summary>
        public string CityDescription
        {
            get { return string.IsNullOrEmpty(State) ? City : string.Format("{0}, {1}", City, State); }
        }
    }
}
