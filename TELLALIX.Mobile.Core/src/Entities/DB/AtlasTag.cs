/*
 * Row of the Tag table, holding one Name column.
 */
using SQLite.Net.Attributes;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    [Table("Tag")]
    public class AtlasTag : BaseEntity
    {
        [Column("Name")]
        public string Name { get; set; }
    }
}
