/*
 * Synchronizes trip stops through the shared light sync flow, using the ITripStopContractV2
 * contract and the marker name "TripStops". Its markers are kept as "TripStopsIndex" and
 * "TripStopsDeleted". It supplies only the two conversions; every other step follows the base
 * class.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class TripStopSyncService : LightEntitySyncService<DB.TripStop, DTO.TripStop>, ITripStopSyncService
    {
        public TripStopSyncService(ITripStopDataAccess dataAccess, ITripStopContractV2 contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "TripStops")
        {
        }

        protected override DTO.TripStop ToDto(DB.TripStop item)
        {
            return item.ToDto();
        }

        protected override DB.TripStop ToEntity(DTO.TripStop item)
        {
            return item.ToEntity();
        }
    }
}
