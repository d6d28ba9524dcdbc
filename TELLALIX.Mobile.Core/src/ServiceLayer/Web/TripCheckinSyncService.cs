/*
 * Synchronizes trip check-ins through the shared light sync flow under the marker name
 * "TripCheckins", keeping its markers as "TripCheckinsIndex" and "TripCheckinsDeleted". It
 * supplies only the conversions between the local check-in row and its DTO; sending, id re-keying
 * and receiving all follow the base class.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class TripCheckinSyncService : LightEntitySyncService<DB.TripCheckin, DTO.TripCheckin>, ITripCheckinSyncService
    {
        public TripCheckinSyncService(ITripCheckinDataAccess dataAccess, ITripCheckinContract contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "TripCheckins")
        {
        }

        protected override DTO.TripCheckin ToDto(DB.TripCheckin item)
        {
            return item.ToDto();
        }

        protected override DB.TripCheckin ToEntity(DTO.TripCheckin item)
        {
            return item.ToEntity();
        }
    }
}
