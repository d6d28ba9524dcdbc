using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations {
    public class TripOrderContract : ServiceBase, ITripOrderContract {
        public TripOrderContract(IRestApi restApi) : base(restApi) {}

        public DataContracts.Responses.TripOrder GetTripOrder(DataContracts.Requests.TripOrder viewModel) {
            var res =
                Post<DataContracts.Responses.TripOrder>("https://api.fleetlog.example/api/v1/triporder/gettriporder", viewModel.Token, viewModel);
            return res;
        }

        public bool ChangeStatus(TripOrderStatusChange viewModel) {
            var res = PostReturnIsSuccess("https://api.fleetlog.example/api/v1/triporder/ChangeStatus", viewModel.Token,
                viewModel);
            return res;
        }

        public TripOrderList GetTripOrderList(UserIdentityAndTimeZone viewModel) {
            var res = Post<TripOrderList>("https://api.fleetlog.example/api/v1/triporder/GetTripOrderList",
                viewModel.Token, viewModel);
            return res;
        }
    }
}
