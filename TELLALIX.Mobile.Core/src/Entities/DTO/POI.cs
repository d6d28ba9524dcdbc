/*
 * Carries a point of interest: a postal address with its coordinates, plus fence coordinates that
 * stay null when none are set.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class POI : EntityDto
	{
		public string Name { get; set; }

		public string Address1 { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public int StateId { get; set; }

		public string PostalCode { get; set; }

		public string Country { get; set; }

		public double AddressLat { get; set; }

		public double AddressLong { get; set; }

		public double? FenceLat { get; set; }

		public double? FenceLong { get; set; }
	}
}
