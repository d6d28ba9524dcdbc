/*
 * Exposes the analytics event name a view model reports.
 */
namespace TELLALIX.Mobile.Core.ViewModels.Analytics
{
    public interface IAnalytical
    {
        string AnalyticEvent { get; }
    }
}
