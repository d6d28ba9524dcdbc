/*
 * Trip order web access built on EntityServiceBase. It names the TripOrders entity type, unwraps a
 * list from the index envelope and one order from the single-item envelope, and wraps an outgoing
 * order for sending. It makes no request itself.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class TripOrderContractV2 : EntityServiceBase<TripOrder, TripOrderIndexWrapper, TripOrderWrapper>, ITripOrderContractV2
	{
		public TripOrderContractV2(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.TripOrders;

		/// <summary>
		/// Returns the envelope's list as it stands, so a missing list comes back as null.
		/// </summary>
		protected override IList<TripOrder> GetList(TripOrderIndexWrapper indexResponse)
		{
			return indexResponse.TripOrders;
		}

		protected override TripOrder GetItem(TripOrderWrapper response)
		{
			return response.TripOrder;
		}

		protected override TripOrderWrapper WrapObject(TripOrder item)
		{
			return new TripOrderWrapper { TripOrder = item };
		}
	}
}
