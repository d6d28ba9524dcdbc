/*
 * Treats two AtlasLocation values as equal when their Id values match, whatever their other fields
 * hold, and hashes by Id to agree with that.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class AtlasLocationEqalityComparer : IEqualityComparer<AtlasLocation>
    {
        public bool Equals(AtlasLocation x, AtlasLocation y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(AtlasLocation obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
