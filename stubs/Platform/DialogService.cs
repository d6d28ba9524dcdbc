// Stand-in for the Android app's dialogs (IDialogService): alerts, toasts and busy indicators are written out;
// a question waits for a typed answer (its number or its button text).
namespace Stubs.Platform
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class DialogService : IDialogService
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;

        /// <param name="input">Where the answers to questions are read.</param>
        /// <param name="output">Where dialogs, toasts and busy indicators are written.</param>
        public DialogService(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        public void ShowAsync(string message, string title, string okButtonContent, string cancelButtonContent, OKPressed okFunc,
                              CancelPressed cancelFunc, bool cancelable = false)
        {
            lock (_input)
            {
                _output.WriteLine($"[{title}] {message}");
                while (true)
                {
                    _output.WriteLine($"  1) {okButtonContent}  2) {cancelButtonContent}{(cancelable ? "  (empty line: dismiss)" : "")}");
                    var answer = _input.ReadLine();
                    if (answer == null || IsAnswer(answer, "2", cancelButtonContent))
                    {
                        cancelFunc?.Invoke();
                        return;
                    }
                    if (IsAnswer(answer, "1", okButtonContent))
                    {
                        okFunc?.Invoke();
                        return;
                    }
                    if (cancelable && answer.Trim().Length == 0)
                    {
                        return;
                    }
                }
            }
        }

        public void ShowAlert(string message, string title, string okButtonContent, OKPressed okFunc)
        {
            _output.WriteLine($"[{title}] {message} ({okButtonContent})");
            okFunc?.Invoke();
        }

        public async Task DoActionWithPreloaderAsync(string message, Action action)
        {
            var preloader = ShowPreloader(message);
            try
            {
                await Task.Run(action);
            }
            finally
            {
                HidePreloader(preloader);
            }
        }

        public async Task<T> DoActionWithPreloaderAsync<T>(string message, Func<T> action)
        {
            var preloader = ShowPreloader(message);
            try
            {
                return await Task.Run(action);
            }
            finally
            {
                HidePreloader(preloader);
            }
        }

        public void ShowToast(string message)
        {
            _output.WriteLine($"[toast] {message}");
        }

        public string ShowPreloader(string message)
        {
            var guid = Guid.NewGuid().ToString();
            _output.WriteLine($"[busy {guid.Substring(0, 8)}] {message}");
            return guid;
        }

        public void HidePreloader(string guid)
        {
            _output.WriteLine($"[done {guid.Substring(0, 8)}]");
        }

        private static bool IsAnswer(string answer, string number, string buttonContent)
        {
            answer = answer.Trim();
            return answer == number || string.Equals(answer, buttonContent, StringComparison.OrdinalIgnoreCase);
        }
    }
}
