/*
 * Stored user record holding account and profile fields, the Token, app version, and duty cycle
 * and week settings. Two of these settings fall back to defaults when unset, and logs start out
 * enabled.
 */
using System;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class User : BaseEntity
    {
        /// <summary>
        /// A fresh User has LogsEnabled true rather than null.
        /// </summary>
        public User()
        {
            this.LogsEnabled = true;
        }

        public string Login { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserType { get; set; }
        public long? Rights { get; set; }
        public string Email { get; set; }
        public string Pass { get; set; }
        public DateTime RegistrationDate { get; set; }
        public int? CountryId { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsAuth { get; set; }
        public string Token { get; set; }
        public int VersionCode { get; set; }
        public string MobAppVersion { get; set; }

        private string _weekBegin;

        public string WeekBegin
        {
            get
            {
                // Null, empty or whitespace-only values read back as "Monday". The setter stores
                // the raw value, so setting "  " still yields "Monday".
                if (string.IsNullOrWhiteSpace(this._weekBegin))
                {
                    return "Monday";
                }

                return this._weekBegin;
            }
            set { this._weekBegin = value; }
        }

        public string TimeZoneId { get; set; }
        public bool AutoChangeStatus { get; set; }
        public int? TimeZoneIdKey { get; set; }

        private int _dutyCycleRuleId;
        public int DutyCycleRuleId
        {
            // 0 counts as unset, so a new User, or one set to 0, reports Us70H8D; any other id
            // passes through unchanged.
            get { return _dutyCycleRuleId == 0 ? (int)DutyCycleType.Us70H8D : _dutyCycleRuleId; }
            set { _dutyCycleRuleId = value; }
        }

        public bool? IsFleetDriver { get; set; }
        public bool? LogsEnabled { get; set; }
        public bool JustRegistered { get; set; }
    }
}
