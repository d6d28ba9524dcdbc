namespace TELLALIX.Mobile.Core.Utility.Strings
{
    /// <summary>
    /// Informational messages.
    /// </summary>
    public static class Info
    {
        public const string Messages = @"Messages";
    }
}
