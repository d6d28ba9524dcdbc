using System;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Strings;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Preloaders, alerts and toasts through the platform dialog service.
    /// </summary>
    public static class DialogServiceExtensions
    {
        private static IDialogService DialogService
        {
            get { return ContainerExtensions.Resolve<IDialogService>(); }
        }

        public static Task ShowPreloaderAsync(Action action)
        {
            return ShowPreloaderAsync(Preloader.PleaseWait, action);
        }

        public static Task<T> ShowPreloaderAsync<T>(Func<T> action)
        {
            return ShowPreloaderAsync(Preloader.PleaseWait, action);
        }

        public static Task ShowPreloaderAsync(string message, Action action)
        {
            return DialogService.DoActionWithPreloaderAsync(message, action);
        }

        public static Task<T> ShowPreloaderAsync<T>(string message, Func<T> action)
        {
            return DialogService.DoActionWithPreloaderAsync(message, action);
        }

        public static void ShowAlertWithOkBtn(this string message, string title = "")
        {
            DialogService.ShowAlert(message, title, Button.Ok, () => true);
        }

        public static void ShowAlert(this string message, string title, string okButtonContent, OKPressed okFunc)
        {
            DialogService.ShowAlert(message, title, okButtonContent, okFunc);
        }

        public static void ShowAlert(string message, string title, string okButtonContent, string cancelButtonContent,
            OKPressed okFunc, CancelPressed cancelFunc, bool cancelable)
        {
            DialogService.ShowAsync(message, title, okButtonContent, cancelButtonContent, okFunc, cancelFunc, cancelable);
        }

        public static void ShowAlertWithYesNoBtns(string message, string title, OKPressed yesFunc, CancelPressed noFunc,
            bool cancelable)
        {
            DialogService.ShowAsync(message, title, Button.Yes, Button.No, yesFunc, noFunc, cancelable);
        }

        public static Task ToastAsync(this string message)
        {
            DialogService.ShowToast(message);
            return Task.CompletedTask;
        }
    }
}
