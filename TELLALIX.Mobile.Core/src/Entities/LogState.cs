namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// Lines of the log graph, from the top.
    /// </summary>
    public enum LogState
    {
        OffDuty = 0,

        Sleeper = 1,

        Driving = 2,

        OnDuty = 3
    }
}
