/*
 * Data access for LogEvent rows whose SelectAll returns every row ordered by its Created key
 * through the base class's SelectAllOrdered.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class LogEventDataAccess : DataAccessBase<LogEvent>, ILogEventDataAccess {
        public LogEventDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}

        public override IEnumerable<LogEvent> SelectAll() {
            return SelectAllOrdered(x => x.Created);
        }
    }
}
