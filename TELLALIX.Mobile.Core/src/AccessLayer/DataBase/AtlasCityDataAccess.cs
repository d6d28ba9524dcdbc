/*
 * Looks up atlas cities whose name starts with the given text, ordered by Zip descending, and
 * returns an empty array instead of throwing if the query fails.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public class AtlasCityDataAccess : AtlasDbDataAccessBase<AtlasCity>, IAtlasCityDataAccess
	{
		public AtlasCityDataAccess(ISQLiteAtlasConnectionFactory factory) : base(factory)
		{
		}

		public IEnumerable<AtlasCity> GetCitiesLike(string name, int limit = 0)
		{
			try
			{
				// The appended % makes this a prefix match, and any _ or % the user typed is
				// escaped so it matches literally; "St_" finds only names beginning "St_".
				name = EscapeLikeString(name) + "%";

				string cmdStr = "SELECT City, Latitude, Longitude, State FROM City WHERE City LIKE ? ESCAPE '\\' ORDER BY Zip DESC";

				// A limit of 0 or less adds no LIMIT clause, so every match is returned.
				if (limit > 0)
				{
					cmdStr = string.Format("{0} LIMIT {1}", cmdStr, limit);
				}

				var results = ExecuteQuery<AtlasCity>(cmdStr, new object[]
                {
                    name
                });

                return results;
			}
			catch (Exception ex)
			{
				ex.Log();
				return new AtlasCity[0];
			}
		}
	}
}
