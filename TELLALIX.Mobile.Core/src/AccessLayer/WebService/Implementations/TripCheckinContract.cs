/*
 * Web service client for trip check-ins on EntityServiceBase under the TripCheckins entity type;
 * it supplies only the hooks that take a list or a single check-in out of its wrappers and wrap
 * one for sending.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class TripCheckinContract : EntityServiceBase<TripCheckin, TripCheckinIndexWrapper, TripCheckinWrapper>, ITripCheckinContract
	{
		public TripCheckinContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.TripCheckins;

		protected override IList<TripCheckin> GetList(TripCheckinIndexWrapper indexResponse)
		{
			return indexResponse.TripCheckins;
		}

		protected override TripCheckin GetItem(TripCheckinWrapper response)
		{
			return response.TripCheckin;
		}

		protected override TripCheckinWrapper WrapObject(TripCheckin item)
		{
			// The item is placed in the wrapper as the same object, without copying.
			return new TripCheckinWrapper { TripCheckin = item };
		}
	}
}
