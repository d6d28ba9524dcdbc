/*
 * Synchronizes duty status log events through the shared light sync flow under the marker name
 * "LogEvents", so its markers are kept as "LogEventsIndex" and "LogEventsDeleted". It supplies
 * only the conversions between the local row and its DTO; sending, id re-keying and receiving all
 * follow the base class.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class LogEventSyncService : LightEntitySyncService<DB.LogEvent, DTO.LogEvent>, ILogEventSyncService
    {
        public LogEventSyncService(ILogEventDataAccess dataAccess, ILogEventContract contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "LogEvents")
        {
        }

        protected override DTO.LogEvent ToDto(DB.LogEvent item)
        {
            return item.ToDto();
        }

        protected override DB.LogEvent ToEntity(DTO.LogEvent item)
        {
            return item.ToEntity();
        }
    }
}
