/*
 * Data access for Trip rows; SelectAll returns every trip ordered by its Created key through the
 * base class's SelectAllOrdered.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class TripDataAccess : DataAccessBase<Trip>, ITripDataAccess {
        public TripDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}
        public override IEnumerable<Trip> SelectAll() {
            var tripsList = SelectAllOrdered(x => x.Created);
            return tripsList;
        }
    }
}
