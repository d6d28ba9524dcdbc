/*
 * Uploads a batch of driver locations with the signed-in user's token and returns the locations
 * the server answers with.
 */
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class DriverLocationContract : ServiceBase, IDriverLocationContract
	{
		private readonly ILoggedUser _loggedUser;

		public DriverLocationContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi)
		{
			_loggedUser = loggedUser;
		}

		public IList<DriverLocation> Create(DriverLocation[] locations)
		{
			// The index response type doubles as the request body, so the upload goes out in the
			// same shape the server returns.
			var request = new DriverLocationIndexResponse { Locations = locations.ToList() };
			var response = Post<DriverLocationIndexResponse>(EntityTypes.DriverLocations, Actions.Create, request, _loggedUser.User.Token);
			// A null response gives an empty list instead of null.
			return response != null ? response.Locations : new List<DriverLocation>();
		}
	}
}
