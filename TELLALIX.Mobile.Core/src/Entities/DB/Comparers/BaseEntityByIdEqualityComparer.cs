/*
 * Treats two entities as equal when their Ids match, whatever their other fields hold, and uses
 * the Id itself as the hash.
 */
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Entities.DB.Comparers
{
    public class BaseEntityByIdEqualityComparer<T> : IEqualityComparer<T> where T : BaseEntity
    {
        public bool Equals(T x, T y)
        {
            // If x or y is null, reading its Id throws.
            var result = x.Id == y.Id;
            return result;
        }

        public int GetHashCode(T obj)
        {
            return obj.Id;
        }
    }

    public class BaseEntityByIdEqualityComparer : BaseEntityByIdEqualityComparer<BaseEntity>
    {

    }
}
