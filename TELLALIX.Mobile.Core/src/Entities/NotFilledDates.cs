using System;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// A log day whose header is missing or not signed.
    /// </summary>
    public class NotFilledDates
    {
        public DateTime Date { get; set; }

        public HeaderState EmptyHeader { get; set; }
    }
}
