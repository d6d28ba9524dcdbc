/*
 * Synchronizes local Dvir rows with the server's VehicleInspection records through the shared
 * send-then-receive flow, overriding only the two conversions. Its markers are stored under the
 * keys "DVIRIndex" and "DVIRDeleted".
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class DvirSyncService : LightEntitySyncService<DB.Dvir, DTO.VehicleInspection>, IDvirSyncService
    {
        public DvirSyncService(IDvirDataAccess dataAccess, IDvirContract contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "DVIR")
        {
        }

        protected override DTO.VehicleInspection ToDto(DB.Dvir item)
        {
            return item.ToDto();
        }

        protected override DB.Dvir ToEntity(DTO.VehicleInspection item)
        {
            return item.ToEntity();
        }
    }
}
