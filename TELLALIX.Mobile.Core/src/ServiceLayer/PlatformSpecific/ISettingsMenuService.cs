/*
 * Shows or hides the settings menu on the platform.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ISettingsMenuService
    {
        void MenuShow();
        void MenuHide();
    }
}
