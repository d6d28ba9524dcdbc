/*
 * Web service client for vehicle inspection reports on EntityServiceBase under the DVIR entity
 * type: it says how to take the list or a single report out of the wrappers and how to wrap one
 * for sending.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class DvirContract : EntityServiceBase<VehicleInspection, DvirIndexWrapper, DvirWrapper>, IDvirContract
	{
		public DvirContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.DVIR;

		protected override IList<VehicleInspection> GetList(DvirIndexWrapper indexResponse)
		{
			return indexResponse.Dvirs;
		}

		protected override VehicleInspection GetItem(DvirWrapper response)
		{
			return response.Dvir;
		}

		protected override DvirWrapper WrapObject(VehicleInspection item)
		{
			return new DvirWrapper { Dvir = item };
		}

		/// <summary>
		/// GetDvirs only forwards its range and since time to the base IndexBetween.
		/// </summary>
		public IList<VehicleInspection> GetDvirs(DateTime? begin, DateTime? end, DateTime? since)
		{
			return IndexBetween(begin, end, since);
		}
	}
}
