/*
 * Result of LogIsReadyToConfirm, returned by the log header data layer's CheckLog.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO {
    public class ReadytoConfirmLog
    {
		public int Header { get; set; }

		public int Signature { get; set; }

		public bool Confirmed { get; set; }

		public bool IsRegisteredUser { get; set; }
	}
}
