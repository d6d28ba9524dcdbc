/*
 * Holds a date with a chosen flag and formats it as the full month name, two-digit day and full
 * weekday name, using Config.CultureInfo.
 */
namespace TELLALIX.Mobile.Core.ViewModels
{
    using System;

    using Utility.Configuration;

    public class DatesItem
    {
        public DateTime Date { get; set; }

        public bool Choosen { get; set; }

        public string DateString
        {
            get
            {
                return Date.ToString("MMMMMM dd, ddddddddd", Config.CultureInfo);
            }
        }
    }
}
