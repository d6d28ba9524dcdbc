/*
 * Deserialization target for a JSON array of trip orders.
 */
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class TripOrderList : List<TripOrder>
	{
	}
}
