/*
 * Client for three trip order endpoints under Settings.Url. Each call posts its request object
 * through the ServiceBase helpers and passes that object's Token, so every request model must
 * carry a token.
 */
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations {
    public class TripOrderContract : ServiceBase, ITripOrderContract {
        public TripOrderContract(IRestApi restApi) : base(restApi) {}

        /// <summary>
        /// The response type and the request type share the name TripOrder, so both are qualified
        /// by namespace to keep them apart.
        /// </summary>
        public DataContracts.Responses.TripOrder GetTripOrder(DataContracts.Requests.TripOrder viewModel) {
            var res =
                Post<DataContracts.Responses.TripOrder>($"{Settings.Url}/triporder/gettriporder", viewModel.Token, viewModel);
            return res;
        }

        /// <summary>
        /// Returns only a success flag from PostReturnIsSuccess; no response body reaches the
        /// caller.
        /// </summary>
        public bool ChangeStatus(TripOrderStatusChange viewModel) {
            var res = PostReturnIsSuccess($"{Settings.Url}/triporder/ChangeStatus", viewModel.Token,
                viewModel);
            return res;
        }

        public TripOrderList GetTripOrderList(UserIdentityAndTimeZone viewModel) {
            var res = Post<TripOrderList>($"{Settings.Url}/triporder/GetTripOrderList",
                viewModel.Token, viewModel);
            return res;
        }
    }
}
