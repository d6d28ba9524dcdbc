/*
 * JSON envelope holding one inspection under the "dvir" key.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class DvirWrapper
	{
		[JsonProperty("dvir")]
		[UsedImplicitly]
		public VehicleInspection Dvir { get; set; }
	}
}
