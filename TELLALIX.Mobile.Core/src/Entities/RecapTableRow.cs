/*
 * One recap row pairing a date and a duration, each with a ready-made display string.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities
{
    public class RecapTableRow
    {
        /// <summary>
        /// Position starts at 1 rather than 0.
        /// </summary>
        int _position = 1;
        DateTime _date;
        TimeSpan _timeSpan;

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public string DateString
        {
            // Uses RowText when it is not null; otherwise March 5 shows as "03/05", with "/" taken
            // from the culture's date separator.
            get { return RowText ?? _date.ToString("MM/dd"); }
        }

        public TimeSpan TimeSpan
        {
            get { return _timeSpan; }
            set { _timeSpan = value; }
        }

        public string TimeSpanString
        {
            get { return ToHourMinutesString(_timeSpan); }
        }

        public string RowText { get; set; }

        string ToHourMinutesString(TimeSpan span)
        {
            // Rounds to whole minutes first, so 90.6 minutes becomes 91 and shows as "01:31".
            // Hours above 99 keep every digit, so 125 hours shows "125:00".
            var totalMinutes = Math.Round(span.TotalMinutes);
            var hours = (int)totalMinutes / 60;
            var minutes = ((int)totalMinutes % 60);
            var result = hours.ToString("00") + ":" + minutes.ToString("00");
            return result;
        }
    }
}
