/*
 * Holds the images read from a JSON "images" array. The list stays null when the key is absent.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	[UsedImplicitly]
	public class ImageIndexResponse
	{
		[JsonProperty("images")]
		public List<Image> Images { get; set; }
	}
}
