/*
 * Button captions for dialogs and screens, from OK/Cancel and Yes/No to inspection, signing,
 * printing and submitting.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class Button
    {
        public const string Send = "Send";
        public const string Cancel = "Cancel";
        public const string Ok = "OK";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string GoToCurrentDay = "Go to current day";
        public const string StayHere = "Stay here";
        public const string Continue = "Continue";
        public const string Start = "Start";
        /// <summary>
        /// The embedded newline splits the caption over two lines; InspectionDone keeps a trailing
        /// newline to pair with it.
        /// </summary>
        public const string InspectionContinue = "Continue\nInspection";
        public const string InspectionDone = "Done\n";
        public const string LetsStart = "Let's start";
        public const string Sign = "Sign";
        public const string Register = "Register";
        public const string FillHeader = "Fill Header";
        public const string Print = "Print";
        public const string Submit = "Submit";
    }
}
