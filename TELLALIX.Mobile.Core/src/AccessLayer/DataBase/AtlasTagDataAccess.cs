/*
 * Finds the distinct tag names in the atlas database that start with the given text, sorted
 * alphabetically. Unlike the city lookup, it does not catch query failures, so they reach the
 * caller.
 */
using System.Collections.Generic;

using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
    public class AtlasTagDataAccess : AtlasDbDataAccessBase<AtlasTag>,IAtlasTagDataAccess
    {
		public AtlasTagDataAccess(ISQLiteAtlasConnectionFactory factory) : base(factory)
		{
		}

        public IEnumerable<AtlasTag> GetTagsLike(string name, int limit = 0)
        {
			name = EscapeLikeString(name) + "%";

            string cmdStr = "SELECT DISTINCT Name FROM Tag WHERE Name LIKE ? ESCAPE '\\' ORDER BY Name ASC";

            // A limit of 0 or less returns every match.
            if (limit > 0)
            {
                cmdStr = string.Format("{0} LIMIT {1}", cmdStr, limit);
            }

            var results = ExecuteQuery<AtlasTag>(cmdStr, new object[]
            {
                name, name
            });

            return results;
        }
    }
}
