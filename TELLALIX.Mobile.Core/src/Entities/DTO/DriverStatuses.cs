/*
 * Describes one driver status entry for lists and PDF logs, deriving display text from raw fields.
 * Once EndedUtc is set, Duration and RealDuration both use the span from DateUtc to EndedUtc.
 * Until then they fall back to stored values, with RealDuration trying its own value first and
 * then Duration's. DurationString formats Duration as hours and minutes, and Location joins city
 * and state.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    using TELLALIX.Mobile.Core.Entities.Enums;
    using TELLALIX.Mobile.Core.Utility.Extensions;

    using System;

    public class DriverStatuses
    {
        #region const

        /// <summary>
        /// Custom numeric format that pads to at least two digits, so 5 becomes "05" and 123 stays
        /// "123".
        /// </summary>
        private const string TimeFormatter = "#00";

        #endregion

        #region public

        public int Position { get; set; }

        public int DriverStatus { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Left out of JSON. Both duration properties subtract it from EndedUtc, so code must set
        /// it whenever EndedUtc is set.
        /// </summary>
        [JsonIgnore]
        public DateTime DateUtc { get; set; }

        public int Id { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Note { get; set; }

        #endregion

        #region private

        /// <summary>
        /// Set only through RealDuration; null means RealDuration falls back to _duration.
        /// </summary>
        private TimeSpan? _realDuration;

        private TimeSpan _duration;

        #endregion

        /// <summary>
        /// While EndedUtc holds a real time, any assigned value is ignored. For example, DateUtc
        /// 08:00 and EndedUtc 10:30 give 2:30.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                if (this.EndedUtc != default (DateTime))
                {
                    return this.EndedUtc - this.DateUtc;
                }
                return this._duration;
            }

            set
            {
                this._duration = value;
            }
        }

        /// <summary>
        /// Follows the same ended-time rule as Duration. Otherwise an assigned value wins, then
        /// Duration's stored value, so setting only Duration makes both report the same span.
        /// </summary>
        public TimeSpan RealDuration
        {
            get
            {
                if (this.EndedUtc != default (DateTime))
                {
                    return this.EndedUtc - this.DateUtc;
                }

                return this._realDuration ?? this._duration;
            }

            set
            {
                this._realDuration = value;
            }
        }

        public string DriverStatusString
        {
            get
            {
                // Casts the stored int to the DriverStatus enum and reads its text through the
                // GetStringValue extension.
                return ((DriverStatus)this.DriverStatus).GetStringValue();
            }
        }

        public string Start
        {
            get
            {
                // Built from the local Date, not DateUtc, as 24-hour hours and minutes, so a
                // quarter past two in the afternoon shows as 14:15.
                return this.Date.ToString("HH:mm");
            }
        }

        public string Location
        {
            get
            {
                var state = this.State;
                var city = this.City;

                // A comma appears only when both parts are present, so "Springfield" and "IL" give
                // "Springfield, IL". With one part missing the other is shown alone, and with both
                // missing the result is an empty string.
                var template = "{0}, {1}";
                if (string.IsNullOrEmpty(state) || string.IsNullOrEmpty(city))
                {
                    template = "{0}{1}";
                }
                var result = string.Format(template, city, state);

                return result;
            }
        }

        public string DurationString
        {
            get
            {
                // Takes only the minutes component, 0 to 59, padded to two digits; seconds are
                // dropped, not rounded up.
                var minutesOf60Str = Math.Round((double)this.Duration.Minutes).ToString(TimeFormatter);

                // The Hours component wraps to 0 at a full day, so exactly 24 hours uses
                // TotalHours instead and prints 24:00 rather than 00:00.
                var hours = (this.Duration.TotalHours != 24)
                                ? this.Duration.Hours.ToString(TimeFormatter)
                                : this.Duration.TotalHours.ToString(TimeFormatter);

                var result = String.Format("{0}:{1}", hours, minutesOf60Str);

                return result;
            }
        }

        /// <summary>
        /// Stays at default(DateTime) while the status is open; any other value switches both
        /// durations to the computed span.
        /// </summary>
        public DateTime EndedUtc { get; set; }

        public DateTime Ended { get; set; }
    }
}
