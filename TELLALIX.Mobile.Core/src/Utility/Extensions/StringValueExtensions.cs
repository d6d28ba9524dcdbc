namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    using System;
    using System.Linq;
    using System.Reflection;

    using TELLALIX.Mobile.Core.Entities.Enums;

    public static class StringValueExtensions
    {
        /// <summary>
        /// Gets the text of the <see cref="StringValueAttribute"/> on the enum value, or null when it has none.
        /// </summary>
        public static string GetStringValue(this Enum value)
        {
            return value.GetType()
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(field => Equals(field.GetValue(null), value))
                .Select(field => field.GetCustomAttribute<StringValueAttribute>())
                .Where(attribute => attribute != null)
                .Select(attribute => attribute.Value)
                .FirstOrDefault();
        }
    }
}
