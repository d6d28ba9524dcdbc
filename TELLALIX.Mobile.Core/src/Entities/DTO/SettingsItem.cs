/*
 * Pairs a display name with a string id for one settings entry.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class SettingsItem
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
