using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using DB = TELLALIX.Mobile.Core.Entities.DB;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class TripOrderSyncService : LightEntitySyncService<DB.Trip, DTO.TripOrder>, ITripOrderSyncService
    {
        public TripOrderSyncService(ITripDataAccess dataAccess, ITripOrderContractV2 contract, IAppConfigurationService appConfig)
            : base(dataAccess, contract, appConfig, "TripOrders")
        {
        }

        protected override DTO.TripOrder ToDto(DB.Trip item)
        {
            return item.ToDto();
        }

        protected override DB.Trip ToEntity(DTO.TripOrder item)
        {
            return item.ToEntity();
        }
    }
}
