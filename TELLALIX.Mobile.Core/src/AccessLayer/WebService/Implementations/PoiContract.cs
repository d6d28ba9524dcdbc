/*
 * Web service client for points of interest on EntityServiceBase under the Pois entity type; it
 * supplies only the hooks that take a list or a single POI out of its wrappers and wrap one for
 * sending, and adds no calls of its own.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class PoiContract : EntityServiceBase<POI, PoiIndexWrapper, PoiWrapper>, IPoiContract
	{
		public PoiContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.Pois;

		protected override IList<POI> GetList(PoiIndexWrapper indexResponse)
		{
			return indexResponse.Pois;
		}

		protected override POI GetItem(PoiWrapper response)
		{
			return response.Poi;
		}

		protected override PoiWrapper WrapObject(POI item)
		{
			return new PoiWrapper { Poi = item };
		}
	}
}
