/*
 * Keys that tie validation errors to fields, plus ValidationSummary for the summary itself.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    /// <summary>
    /// Validation properties for validation summary.
    /// </summary>
    public static class ValidationProperty
    {
        public const string Login = "Login";
        public const string UserDisplayId = "UserDisplayId";
        /// <summary>
        /// The value is TimeZoneId, not the constant name; keys match by value.
        /// </summary>
        public const string TimeZone = "TimeZoneId";
        public const string Email = "Email";
        public const string Password = "Password";
        public const string ConfirmPassword = "ConfirmPassword";
        public const string FirstName = "FirstName";
        public const string SecondName = "SecondName";
        public const string OdometerEnd = "OdometerEnd";
        /// <summary>
        /// ForgotPasswordEmail keeps the forgot-password email apart from the registration Email
        /// key.
        /// </summary>
        public const string ForgotPasswordEmail = "ForgotPasswordEmail";
        public const string ValidationSummary = "ValidationSummary";
    }
}
