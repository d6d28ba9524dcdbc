using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Newtonsoft.Json;
using Stubs.Platform;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels;

namespace TELLALIX.Host
{
    /// <summary>
    ///     The presenter of the text screen: builds each shown view model as the framework does, fills the panes that
    ///     its layout holds, keeps a back stack, prints the current view model and carries out typed lines on it.
    /// </summary>
    public class TextPresenter : IMvxViewDispatcher
    {
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();
        private readonly TextWriter _output;

        public TextPresenter(TextWriter output)
        {
            _output = output;
        }

        public IMvxViewModel Current
        {
            get { lock (_stack) return _stack.LastOrDefault(); }
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            int position;
            lock (_stack) position = _stack.Count;
            var viewModel = MvxViewModelLoader.LoadViewModel(request);
            // the panes of the layout (the log screen's recap and day errors) are view models of their own
            foreach (var pane in viewModel.GetType().GetProperties().Where(p => p.CanWrite && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType)))
                if (pane.GetValue(viewModel) == null)
                    pane.SetValue(viewModel, MvxViewModelLoader.LoadViewModel(new MvxViewModelRequest(pane.PropertyType, null)));
            lock (_stack)
            {
                // a screen that its own Init sends on to another one stays below that one
                _stack.Insert(Math.Min(position, _stack.Count), viewModel);
                Monitor.PulseAll(_stack);
            }
            return true;
        }

        public bool Close(IMvxViewModel viewModel)
        {
            lock (_stack)
            {
                var removed = _stack.Remove(viewModel);
                Monitor.PulseAll(_stack);
                return removed;
            }
        }

        /// <summary>Opens the side menu over the current screen, as the menu service's drawer does.</summary>
        public void ShowMenu()
        {
            ShowViewModel(new MvxViewModelRequest(typeof(RightSettingsViewModel), null));
        }

        /// <summary>Closes the side menu.</summary>
        public void HideMenu()
        {
            lock (_stack)
                Close(_stack.LastOrDefault(v => v is RightSettingsViewModel));
        }

        /// <summary>Waits until a view model of the type is on top; null when none comes in time.</summary>
        public T WaitFor<T>(int timeoutMilliseconds = 20000) where T : class, IMvxViewModel
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            lock (_stack)
            {
                while (!(_stack.LastOrDefault() is T) && DateTime.UtcNow < until)
                    Monitor.Wait(_stack, TimeSpan.FromMilliseconds(100));
                return _stack.LastOrDefault() as T;
            }
        }

        /// <summary>
        ///     Carries out one typed line: set PATH VALUE, do PATH [ARGUMENT], show PATH, bar, move LAT LNG, back.
        ///     False on quit. A path names a property, a pane's or a list item's (RecapViewModel.Date, Dates[2].Choosen).
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var viewModel = Current;
            if (words.Length == 0)
                return true;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "back":
                        Close(viewModel);
                        break;
                    case "set":
                        var target = Parent(viewModel, words[1], out var name);
                        var property = target.GetType().GetProperty(name) ?? throw new ArgumentException("No " + words[1]);
                        property.SetValue(target, Convert(words.Length > 2 ? words[2] : "", property.PropertyType, viewModel));
                        break;
                    case "do":
                        Do(Parent(viewModel, words[1], out name), name, words.Length > 2 ? words[2] : null, viewModel);
                        break;
                    case "show":
                        Render(Resolve(viewModel, words[1]));
                        break;
                    case "bar": // the bar of the screen's layout: the documents' own, else the top bar
                        ShowViewModel(new MvxViewModelRequest(viewModel is DocumentListViewModel
                            ? typeof(DocumentTopMenuViewModel) : typeof(TopMenuViewModel), null));
                        break;
                    case "move":
                        ((LocationService)Mvx.Resolve<ILocationService>()).MoveTo(
                            double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture));
                        _output.WriteLine($"[device] at {words[1]},{words[2]}");
                        break;
                    default:
                        _output.WriteLine("Type: set PATH VALUE | do PATH [ARGUMENT] | show PATH | bar | move LAT LNG | back | quit");
                        break;
                }
            }
            catch (Exception exception)
            {
                _output.WriteLine("! " + (exception.InnerException ?? exception).Message);
            }
            return true;
        }

        public void Render()
        {
            var viewModel = Current;
            if (viewModel == null)
                _output.WriteLine("== (no screen)");
            else
                Render(viewModel);
        }

        /// <summary>Prints a view model or any value: its properties (lists item by item) and its commands.</summary>
        private void Render(object target)
        {
            _output.WriteLine("== " + target?.GetType().Name);
            if (target is IEnumerable || IsPlain(target))
            {
                _output.WriteLine("  " + Show(target, 0));
                return;
            }
            var properties = Properties(target);
            foreach (var property in properties.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
                _output.WriteLine($"  {property.Name} = {Read(property, target, 0)}");
            var commands = properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)
                .Concat(target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(m => !m.IsSpecialName && m.Name != "Init" && m.Name != "Start" && m.Name != "Dispose")
                    .Select(m => m.Name).Distinct()).ToList();
            if (commands.Any())
                _output.WriteLine("  commands: " + string.Join(" ", commands));
        }

        private static void Do(object target, string name, string argument, object screen)
        {
            var property = target.GetType().GetProperty(name);
            if (property != null && typeof(ICommand).IsAssignableFrom(property.PropertyType))
            {
                var command = (ICommand)property.GetValue(target);
                var parameterType = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : typeof(string);
                command.Execute(argument == null ? null : Convert(argument, parameterType, screen));
                return;
            }
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
            method.Invoke(target, method.GetParameters().Select(p => Convert(argument, p.ParameterType, screen)).ToArray());
        }

        /// <summary>The value at a path of property names and list positions from the object (Trips[0].Stops).</summary>
        private static object Resolve(object target, string path)
        {
            foreach (Match step in Regex.Matches(path, @"(\w+)|\[(\d+)\]"))
                target = step.Groups[1].Success
                    ? (target.GetType().GetProperty(step.Groups[1].Value) ?? throw new ArgumentException("No " + path)).GetValue(target)
                    : ((IEnumerable)target).Cast<object>().ElementAt(int.Parse(step.Groups[2].Value));
            return target;
        }

        /// <summary>The object that holds the path's last name, and that name.</summary>
        private static object Parent(object target, string path, out string name)
        {
            var dot = path.LastIndexOf('.');
            name = path.Substring(dot + 1);
            return dot < 0 ? target : Resolve(target, path.Substring(0, dot));
        }

        private static List<PropertyInfo> Properties(object target) =>
            target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0).OrderBy(p => p.Name).ToList();

        private static string Read(PropertyInfo property, object target, int depth)
        {
            try
            {
                return Show(property.GetValue(target), depth);
            }
            catch (Exception exception)
            {
                return "! " + (exception.InnerException ?? exception).Message;
            }
        }

        private static bool IsPlain(object value) =>
            value == null || value is string || value is IFormattable || value is bool || value is Type;

        /// <summary>A value in short: lists item by item (on lines of their own at the top), objects by their values that are set.</summary>
        private static string Show(object value, int depth)
        {
            if (IsPlain(value))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (value is IMvxViewModel || value is ICommand)
                return value.GetType().Name;
            if (value is byte[] bytes)
                return $"[{bytes.Length} bytes]";
            if (value is IEnumerable list)
            {
                var items = list.Cast<object>().ToList();
                if (depth > 0)
                    return $"[{items.Count}]";
                return $"[{items.Count}]" + string.Concat(items.Take(30).Select((item, i) => $"\n    [{i}] {Show(item, 1)}"))
                       + (items.Count > 30 ? "\n    ..." : "");
            }
            if (depth > 1)
                return value.GetType().Name;
            return "{" + string.Join(", ", Properties(value).Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType))
                .Select(p => (p.Name, Text: Read(p, value, depth + 1))).Where(p => p.Text != "").Select(p => p.Name + "=" + p.Text)) + "}";
        }

        /// <summary>A typed value: an item of a list on the screen (Cities[1]), JSON for an object, a file's path for bytes.</summary>
        private static object Convert(string text, Type type, object screen)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (Regex.IsMatch(text, @"^[A-Za-z_]\w*(\.\w+|\[\d+\])*\[\d+\]$"))
                return Resolve(screen, text);
            if (text.StartsWith("{") || text.StartsWith("["))
                return JsonConvert.DeserializeObject(text, target);
            if (target == typeof(byte[]))
                return File.ReadAllBytes(text);
            if (target == typeof(string) || target == typeof(object))
                return text;
            if (target.IsEnum)
                return Enum.Parse(target, text, true);
            if (target == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(text);
        }
    }
}
