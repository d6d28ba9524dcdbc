using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Opens and closes the side settings menu through the platform menu service.
    /// </summary>
    public static class SettingsMenuServiceExtension
    {
        public static void Show()
        {
            ContainerExtensions.Resolve<ISettingsMenuService>().MenuShow();
        }

        public static void Hide()
        {
            ContainerExtensions.Resolve<ISettingsMenuService>().MenuHide();
        }
    }
}
