/*
 * JSON envelope holding a list of integer ids under "ids".
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class IdsWrapper
	{
		[JsonProperty("ids")]
		[UsedImplicitly]
		public IList<int> Ids { get; set; }
	}
}
