/*
 * Response that Newtonsoft.Json fills from the lowercase key driverCompanies; UsedImplicitly marks
 * the property as used through that reflection.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class DriverCompanyIndexResponse
	{
		[JsonProperty("driverCompanies"), UsedImplicitly]
		public List<DriverCompany> DriverCompanies { get; set; }
	}
}
