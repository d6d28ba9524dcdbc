/*
 * Platform dialog contract: prompts report button presses through delegate callbacks instead of
 * return values, and preloaders are tracked by a returned string.
 */
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IDialogService
    {
        void ShowAsync(string message, string title, string okButtonContent, string cancelButtonContent, OKPressed okFunc,
                       CancelPressed cancelFunc, bool cancelable = false);

        void ShowAlert(string message, string title, string okButtonContent, OKPressed okFunc);

        Task DoActionWithPreloaderAsync(string message, System.Action action);
        Task<T> DoActionWithPreloaderAsync<T>(string message, System.Func<T> action);

        void ShowToast(string message);
        /// <summary>
        /// Pass the returned string to HidePreloader to close this particular preloader.
        /// </summary>
        string ShowPreloader(string message);
        void HidePreloader(string guid);
    }

    public delegate bool OKPressed();
    public delegate bool OKPressedWithParam(string param);
}
