namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Navigation values of a log screen opened on a day: named as its Init parameter.
    /// </summary>
    public class DateNavigation
    {
        public DateNavigation(string logDate)
        {
            this.logDate = logDate;
        }

        public string logDate { get; private set; }
    }
}
