/*
 * Daily log header access whose SelectAll returns the non-deleted headers sorted by Created,
 * oldest first, or an empty array if the read fails.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public class DailyLogHeaderDataAccess : DataAccessBase<DailyLogHeader>, IDailyLogHeaderDataAccess
	{

		public DailyLogHeaderDataAccess(ISQLiteConnectionFactory factory) : base(factory)
		{
		}

		public override IEnumerable<DailyLogHeader> SelectAll()
		{
			var result = SelectAllOrdered(x => x.Created);
			return result;
		}
	}
}
