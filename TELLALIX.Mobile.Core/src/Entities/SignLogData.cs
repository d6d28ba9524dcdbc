/*
 * Adds the log date as text and two signed flags to the ready-to-confirm result.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    public class SignLogData : ReadytoConfirmLog
    {
        public string LogDate { get; set; }

        public bool IsSigned { get; set; }

        public bool AlreadySigned { get; set; }
    }
}
