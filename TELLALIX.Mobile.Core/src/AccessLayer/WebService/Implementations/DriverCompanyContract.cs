/*
 * Fetches driver companies with the signed-in user's token, optionally passing a since time to the
 * server as a query parameter.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class DriverCompanyContract : ServiceBase, IDriverCompanyContract
	{
		private readonly ILoggedUser _loggedUser;

		public DriverCompanyContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi)
		{
			_loggedUser = loggedUser;
		}

		public IList<DriverCompany> Index(DateTime? since = null)
		{
			var parameters = new Dictionary<string, string>();
			if (since.HasValue)
			{
				// The round-trip "O" format keeps fractional seconds and the DateTimeKind marker,
				// so the server gets the exact instant.
				parameters.Add("since", since.Value.ToString("O"));
			}
			var response = Get<DriverCompanyIndexResponse>(EntityTypes.DriverCompanies, Actions.Index, _loggedUser.User.Token, parameters);
			// A null response becomes an empty list instead of null; a response whose list is
			// missing still passes through as null.
			return response != null ? response.DriverCompanies : new List<DriverCompany>();
		}
	}
}
