/*
 * Dialog and screen titles for warnings, errors, inspection mode, log signing, messages and the
 * time zone prompt.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class Title
    {
        public const string ForgotPwd = "Forgot password?";
        public const string NoInternetConnection = "No internet connection";
        public const string Warning = "Warning";
        public const string Error = "Error";
        public const string CannotLoadTrip = "Can't load trip";
        /// <summary>
        /// Begin and complete titles bracket an inspection-mode session.
        /// </summary>
        public const string InspectionBegin = @"Begin Inspection";
        public const string InspectionComplete = @"Inspection Complete";
        public const string OpenWith = "Open with";
        public const string InspectionMode = @"Inspection Mode";
        public const string SignLog = "Sign Log";
        public const string NewMessage = "New message";

        public const string LogsNotComplete = "Logs Are Not Complete";

        /// <summary>
        /// Title for an empty selection.
        /// </summary>
        public const string NothingChosen = @"Nothing chosen";
        /// <summary>
        /// A full sentence rather than a short title; layouts must fit its length.
        /// </summary>
        public const string ChooseHomeTerminalTimezone = @"Hi, please enter the timezone you want us to use for your log books";
        public const string MyLocationTitle = "My Location";
        public const string PdfLogError = @"PDF Log Error";

    }
}
