/*
 * Lets code read and set an entity's integer Id without knowing its type.
 */
namespace TELLALIX.Mobile.Core.Entities.Interfaces
{
    public interface IBaseEntity
    {
        int Id { get; set; }
    }
}
