/*
 * Data access for TripStop rows whose SelectAll returns every stop ordered by its Created key
 * through SelectAllOrdered from the shared base class.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class TripStopDataAccess : DataAccessBase<TripStop>, ITripStopDataAccess {
        public TripStopDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}

        public override IEnumerable<TripStop> SelectAll() {
            var tripsStopList = SelectAllOrdered(x => x.Created);
            return tripsStopList;
        }
    }
}
