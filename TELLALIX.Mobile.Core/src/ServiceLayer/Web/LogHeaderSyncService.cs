/*
 * Synchronizes daily log headers through the shared light sync flow under the marker name
 * "LogHeaders", keeping its markers as "LogHeadersIndex" and "LogHeadersDeleted". It supplies only
 * the conversions between the local DailyLogHeader row and its DTO; sending, id re-keying and
 * receiving all follow the base class.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class LogHeaderSyncService : LightEntitySyncService<DB.DailyLogHeader, DTO.DailyLogHeader>, ILogHeaderSyncService
    {
        public LogHeaderSyncService(ILogHeaderDataAccess dataAccess, ILogHeaderContract contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "LogHeaders")
        {
        }

        protected override DTO.DailyLogHeader ToDto(DB.DailyLogHeader item)
        {
            return item.ToDto();
        }

        protected override DB.DailyLogHeader ToEntity(DTO.DailyLogHeader item)
        {
            return item.ToEntity();
        }
    }
}
