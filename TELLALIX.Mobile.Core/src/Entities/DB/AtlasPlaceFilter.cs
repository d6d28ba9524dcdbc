using SQLite.Net.Attributes;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    /// <summary>
    /// A kind of place in the atlas (type and image code of its locations) the map can be filtered by.
    /// </summary>
    public class AtlasPlaceFilter
    {
        [Column("ImageCode")]
        public string Image { get; set; }

        [Column("Type")]
        public string Type { get; set; }
    }
}
