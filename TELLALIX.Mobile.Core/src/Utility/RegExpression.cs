using System.Text.RegularExpressions;

namespace TELLALIX.Mobile.Core.Utility
{
    /// <summary>
    /// Regular expressions the input is validated with.
    /// </summary>
    public static class RegExpression
    {
        public static readonly Regex Email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase);
    }
}
