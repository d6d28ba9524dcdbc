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

        /// <summary>
        /// PickUpDate is computed from the order's stops; an order without them (a trip added here) keeps the local value, else its AppointmentStart.
        /// </summary>
        protected override DB.Trip ToEntity(DTO.TripOrder item)
        {
            var trip = item.ToEntity();
            trip.PickUpDate = trip.PickUpDate ?? DataAccess.HardSelect(item.Id)?.PickUpDate ?? trip.AppointmentStart;
            return trip;
        }
    }
}
