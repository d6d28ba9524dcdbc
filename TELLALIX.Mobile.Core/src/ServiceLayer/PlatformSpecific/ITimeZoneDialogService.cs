/*
 * Time zone picker; the choice reaches the callback as a string.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ITimeZoneDialogService
    {
        string ShowTimeZoneDialogAsync(OKPressedWithParam pressed);
    }
}
