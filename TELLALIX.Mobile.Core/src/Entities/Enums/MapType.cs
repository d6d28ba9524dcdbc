/*
 * Lists map display types; values are implicit, so Normal is 0 and None is 4.
 */
namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum MapType
    {
        Normal,
        Satellite,
        Hybrid,
        Terrain,
        None
    }
}
