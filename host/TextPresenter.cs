using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Host
{
    /// <summary>
    ///     The presenter of the text screen: builds each shown view model as the framework does, keeps a back
    ///     stack, prints the current view model and carries out typed lines on it.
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

        /// <summary>Carries out one typed line: set NAME VALUE, do NAME [ARGUMENT], back. False on quit.</summary>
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
                        var property = viewModel.GetType().GetProperty(words[1]);
                        property.SetValue(viewModel, Convert(words.Length > 2 ? words[2] : "", property.PropertyType));
                        break;
                    case "do":
                        Do(viewModel, words[1], words.Length > 2 ? words[2] : null);
                        break;
                    default:
                        _output.WriteLine("Type: set NAME VALUE | do NAME [ARGUMENT] | back | quit");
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
            {
                _output.WriteLine("== (no screen)");
                return;
            }
            _output.WriteLine("== " + viewModel.GetType().Name);
            var properties = viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0).OrderBy(p => p.Name).ToList();
            foreach (var property in properties.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
                _output.WriteLine($"  {property.Name} = {Show(Read(property, viewModel))}");
            _output.WriteLine("  commands: " + string.Join(" ", properties
                .Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)
                .Concat(viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(m => !m.IsSpecialName && m.Name != "Init" && m.Name != "Start" && m.Name != "Dispose")
                    .Select(m => m.Name).Distinct())));
        }

        private static void Do(object viewModel, string name, string argument)
        {
            var property = viewModel.GetType().GetProperty(name);
            if (property != null && typeof(ICommand).IsAssignableFrom(property.PropertyType))
            {
                var command = (ICommand)property.GetValue(viewModel);
                var parameterType = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : typeof(string);
                command.Execute(argument == null ? null : Convert(argument, parameterType));
                return;
            }
            var method = viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
            method.Invoke(viewModel, method.GetParameters().Select(p => Convert(argument, p.ParameterType)).ToArray());
        }

        private static object Read(PropertyInfo property, object viewModel)
        {
            try
            {
                return property.GetValue(viewModel);
            }
            catch (TargetInvocationException exception)
            {
                return "! " + exception.InnerException?.Message;
            }
        }

        private static string Show(object value)
        {
            if (value is string || value == null || !(value is IEnumerable))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            var items = ((IEnumerable)value).Cast<object>().ToList();
            return $"[{items.Count}] " + string.Join("; ", items.Take(5).Select(i => System.Convert.ToString(i, CultureInfo.InvariantCulture)));
        }

        private static object Convert(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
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
