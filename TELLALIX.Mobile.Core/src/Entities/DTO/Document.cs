/*
 * Transfer form of a document, with Id, Guid and SyncType inherited from EntityDto. It has no
 * Deleted flag, so DocumentConverter cannot carry deletion across from the stored form.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class Document : EntityDto
	{
		public int UserId { get; set; }

		public string DocumentType { get; set; }

		public DateTime Date { get; set; }

		public DateTime CreatedAt { get; set; }

		public DateTime UpdatedAt { get; set; }

		public int? TripOrderId { get; set; }

		public decimal? ActualWeight { get; set; }

		public decimal? Amount { get; set; }

		public decimal? Gallons { get; set; }

		public decimal? Odometer { get; set; }

		public string Remarks { get; set; }

		public string SignatureName { get; set; }

		public double LocationLat { get; set; }

		public double LocationLng { get; set; }
	}
}
