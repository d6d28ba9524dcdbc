/*
 * Minimal user shape nested in trip order and trip stop responses: id plus first and last name.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts
{
	public class User
	{
		[JsonProperty(PropertyName = "UserId")]
		public int UserId { get; set; }

		[JsonProperty(PropertyName = "FirstName")]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "LastName")]
		public string LastName { get; set; }
	}
}
