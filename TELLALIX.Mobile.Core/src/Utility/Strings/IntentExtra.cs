namespace TELLALIX.Mobile.Core.Utility.Strings
{
    /// <summary>
    /// Set of IExtra intents.
    /// </summary>
    public static class IntentExtra
    {
        public const string DaysCount = @"dayCount";
    }
}
