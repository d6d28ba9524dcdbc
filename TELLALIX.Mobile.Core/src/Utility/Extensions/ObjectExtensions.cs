using System;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> for the named parameter when the value is null.
        /// </summary>
        public static void ThrowIfNull<T>(this T value, string parameterName) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
