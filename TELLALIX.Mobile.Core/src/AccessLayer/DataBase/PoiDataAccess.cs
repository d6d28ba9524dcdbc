/*
 * Data access for Poi rows whose SelectAll returns every row ordered by Id through the base
 * class's SelectAllOrdered instead of by a timestamp.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class PoiDataAccess : DataAccessBase<Poi>, IPoiDataAccess {
        public PoiDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}

        public override IEnumerable<Poi> SelectAll() {
            var poisList = SelectAllOrdered(x => x.Id);
            return poisList;
        }
    }
}
