/*
 * Holds the driver locations read from a JSON "locations" array. Json.NET leaves the list null
 * when the key is absent.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class DriverLocationIndexResponse
	{
		[JsonProperty("locations"), UsedImplicitly]
		public List<DriverLocation> Locations { get; set; }
	}
}
