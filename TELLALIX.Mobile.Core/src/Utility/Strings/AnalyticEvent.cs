/*
 * Event names reported to analytics, covering trip lifecycle actions, log and status actions,
 * account and login kinds, and one entry per screen viewed.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class AnalyticEvent
    {
        /// <summary>
        /// Trip lifecycle: accept, start, decline and complete; start is worded as the trip going
        /// in progress.
        /// </summary>
        public const string TripAccept = "Accept a trip";
        public const string TripStart = "Start a trip(in progress)";
        public const string TripDecline = "Decline a trip";
        public const string TripComplete = "Complete a trip";
        /// <summary>
        /// Status and log actions: status changes and edits, inspection mode entry, signing,
        /// printing, and DVIR saving.
        /// </summary>
        public const string StatusChanged = "Status changed";
        public const string EnterInspectionMode = "Enter Inspection Mode";
        public const string SignLog = "Sign a log";
        public const string PrintLog = "Print a Log";
        public const string SaveDvir = "Save DVIR";
        public const string StatusEdited = "Status edited";
        /// <summary>
        /// From here most entries name a screen view, not an action.
        /// </summary>
        public const string LoginScreen = "Log in Screen";
        public const string InspectionModeScreen = "Inspection Mode Screen";
        public const string InspectionModePdf = "Inspection Mode Pdf";
        public const string DailyHosLogPortrait = "Daily HOS Log portrait";
        public const string DailyHosLogLandscape = "Daily HOS Log landscape";
        public const string DvirScreen = "DVIR Screen";
        public const string MultiselectPrintScreen = "Multyselect print screen";
        public const string SignatureScreen = "Signature screen";
        public const string ToolsMenuScreen = "Tools menu screen";
        public const string TutorialScreen = "Tutorial screen";
        public const string MessagesScreen = "Messages screen";
        public const string HeaderEditScreen = "Header edit screen";
        public const string SignUpScreen = "Sign Up screen";
        /// <summary>
        /// Account events: sign-up, guest login, normal login and Facebook login, each with its own
        /// event name.
        /// </summary>
        public const string UserSigned = "User signed";
        public const string GuestLogin = "Guest Login";
        public const string UserLoggedIn = "User logged in";
        public const string FacebookLogin = "Facebook Login";
        public const string DashboardScreen = "Dashboard screen";
        public const string MessageScreen = "Message view screen";
        public const string TopMenuChangeStatus = "Top menu change status";
        public const string TripListScreen = "Trip list screen";
        public const string TripDetailsScreen = "Trip details screen";
        public const string UserProfileScreen = "User profile screen";
        public const string MapScreen = "Map screen";
        /// <summary>
        /// SharedDocuments names the feature event, distinct from ShareDocumentsScreen below, which
        /// names the screen.
        /// </summary>
        public const string SharedDocuments = "Shared Documents";
        public const string ShareDocumentsScreen = "Shared Documents Screen";
        public const string SupportScreen = "Support Screen";
        public const string IndustryNewsScreen = "Industry News Screen";
        /// <summary>
        /// The trailing space is part of the reported name; keep it so the event stays the same.
        /// </summary>
        public const string RateShippers = "Rate Shippers ";
        public const string LoadTrack = "Basic Load Track";
        public const string TripActivityScreen = "Trip Activity Screen";
        public const string AddTripScreen = "Add Trip Screen";
        public const string LogSettings = "Log Settings Screen";
        public const string GuestRegistrationScreen = "Guest Registration Screen";
        /// <summary>
        /// Pairs with GuestRegistrationScreen: the screen view and the completed registration are
        /// tracked separately.
        /// </summary>
        public const string GuestRegistrationCompleted = "Guest Registration Completed";
    }
}
