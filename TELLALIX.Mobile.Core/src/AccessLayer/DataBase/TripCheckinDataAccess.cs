/*
 * Wires the data access layer for TripCheckin records, using the shared base class and the given
 * SQLite connection factory.
 */
namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
    using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
    using TELLALIX.Mobile.Core.Entities.DB;

    public class TripCheckinDataAccess : DataAccessBase<TripCheckin>, ITripCheckinDataAccess
    {
        public TripCheckinDataAccess(ISQLiteConnectionFactory factory)
            : base(factory)
        {
        }
    }
}
