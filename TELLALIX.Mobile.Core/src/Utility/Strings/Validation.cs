/*
 * Fixed message texts for failed input checks. Each text states its own rule: 6 to 32 characters
 * for the password and 2 to 50 for names.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    /// <summary>
    /// Validation messages.
    /// </summary>
    public static class Validation
    {
        public const string PasswordToShort = @"Password must be at least 6 characters long";
        public const string PasswordToLong = @"Password must be at most 32 characters long";
        public const string FirstNameLength = @"First name must be 2 to 50 characters long";
        public const string SecondNameLength = @"Last name must be 2 to 50 characters long";
        public const string OdometerEnd = @"End odometer can't be less than start odometer";
    }
}
