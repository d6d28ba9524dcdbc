/*
 * Trip stop web access on EntityServiceBase, built the same way as the trip order contract. It
 * adds an Index that lists the stops of one trip only, passing the trip id as a request parameter.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class TripStopContractV2 : EntityServiceBase<TripStop, TripStopIndexWrapper, TripStopWrapper>, ITripStopContractV2
	{
		public TripStopContractV2(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.TripStops;

		protected override IList<TripStop> GetList(TripStopIndexWrapper indexResponse)
		{
			return indexResponse.TripStops;
		}

		protected override TripStop GetItem(TripStopWrapper response)
		{
			return response.TripStop;
		}

		protected override TripStopWrapper WrapObject(TripStop item)
		{
			return new TripStopWrapper { TripStop = item };
		}

		public IList<TripStop> Index(int tripId)
		{
			// For trip 42 this passes the pair tripId → "42" with the Index action and the logged
			// user's token, so LoggedUser.User must be set.
			var parameters = new Dictionary<string, string> { { "tripId", tripId.ToString() } };
			var response = Get<TripStopIndexWrapper>(EntityType, Actions.Index, LoggedUser.User.Token, parameters);
			// A null response gives an empty list, so callers can iterate without a null check.
			return response != null ? GetList(response) : new List<TripStop>();
		}
	}
}
