/*
 * Synchronizes local Poi rows with the server's POI records through the shared light sync flow
 * under the marker name "Pois". Its markers are kept as "PoisIndex" and "PoisDeleted"; it supplies
 * only the two conversions, and all other steps follow the base class.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class PoiSyncService : LightEntitySyncService<DB.Poi, DTO.POI>, IPoiSyncService
    {
        public PoiSyncService(IPoiDataAccess dataAccess, IPoiContract contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "Pois")
        {
        }

        protected override DTO.POI ToDto(DB.Poi item)
        {
            return item.ToDto();
        }

        protected override DB.Poi ToEntity(DTO.POI item)
        {
            return item.ToEntity();
        }
    }
}
