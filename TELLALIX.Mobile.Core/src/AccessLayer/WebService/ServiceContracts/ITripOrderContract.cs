/*
 * Declares trip order web calls: get one order, change its status, list orders. Request and
 * response TripOrder types share a name, so both are fully qualified.
 */
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface ITripOrderContract
    {
        DataContracts.Responses.TripOrder GetTripOrder(DataContracts.Requests.TripOrder viewModel);

        bool ChangeStatus(TripOrderStatusChange viewModel);

        TripOrderList GetTripOrderList(UserIdentityAndTimeZone viewModel);
    }
}
