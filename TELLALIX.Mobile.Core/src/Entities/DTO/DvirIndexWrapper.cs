/*
 * JSON envelope holding a list of inspections under the "dvirs" key.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class DvirIndexWrapper
	{
		[JsonProperty("dvirs")]
		[UsedImplicitly]
		public IList<VehicleInspection> Dvirs { get; set; }
	}
}
