/*
 * Data access for DailyLogHeader rows; SelectAll goes through the base class's SelectAllOrdered,
 * so every header comes back ordered by its Created key.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class LogHeaderDataAccess : DataAccessBase<DailyLogHeader>, ILogHeaderDataAccess {
        public LogHeaderDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}

        public override IEnumerable<DailyLogHeader> SelectAll() {
            var listHeader = SelectAllOrdered(x => x.Created);
            return listHeader;
        }
    }
}
