/*
 * Data access for Dvir rows that keeps the shared base class behaviour but makes SelectAll return
 * every row ordered by its Date key.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class DvirDataAccess : DataAccessBase<Dvir>, IDvirDataAccess {
        public DvirDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}

        public override IEnumerable<Dvir> SelectAll() {
            var dvirs = SelectAllOrdered(x => x.Date);
            return dvirs;
        }
    }
}
