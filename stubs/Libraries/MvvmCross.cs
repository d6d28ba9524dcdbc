// Stand-in for MvvmCross 3 (Cirrious.CrossCore, Cirrious.MvvmCross.ViewModels and the plug-in namespaces):
// the IoC container, property-change notification, commands, view-model navigation and the app start.
// Only the members that the core and its host call; the views of a platform are not rebuilt.
namespace Cirrious.CrossCore.Core
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Cirrious.CrossCore.DependencyInjection
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Cirrious.MvvmCross.Plugins.File
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Cirrious.CrossCore.Platform
{
    using System;

    public interface IMvxTextSerializer
    {
        T DeserializeObject<T>(string inputText);

        string SerializeObject(object toSerialise);

        object DeserializeObject(Type type, string inputText);
    }

    public interface IMvxJsonConverter : IMvxTextSerializer
    {
    }
}

namespace Cirrious.CrossCore.UI
{
    public class MvxColor
    {
        public MvxColor(int red, int green, int blue, int alpha = 255)
        {
            R = red;
            G = green;
            B = blue;
            A = alpha;
        }

        public int R { get; }

        public int G { get; }

        public int B { get; }

        public int A { get; }

        public int ARGB => (A << 24) | (R << 16) | (G << 8) | B;
    }
}

namespace Cirrious.CrossCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>The IoC container: singletons, types and constructor injection.</summary>
    public class MvxIoCContainer
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        public void RegisterSingleton(Type type, object instance)
        {
            lock (_lock)
                _factories[type] = () => instance;
        }

        public void RegisterLazySingleton(Type type, Func<object> constructor)
        {
            var lazy = new Lazy<object>(constructor);
            lock (_lock)
                _factories[type] = () => lazy.Value;
        }

        public void RegisterType(Type type, Func<object> constructor)
        {
            lock (_lock)
                _factories[type] = constructor;
        }

        public bool CanResolve(Type type)
        {
            lock (_lock)
                return _factories.ContainsKey(type);
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> factory;
            lock (_lock)
                _factories.TryGetValue(type, out factory);
            resolved = factory?.Invoke();
            return factory != null;
        }

        public object Resolve(Type type)
        {
            object resolved;
            if (!TryResolve(type, out resolved))
                throw new InvalidOperationException("Failed to resolve type " + type.FullName);
            return resolved;
        }

        /// <summary>Builds a class through the constructor whose parameters the container can all resolve, the longest first.</summary>
        public object IocConstruct(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                    return constructor.Invoke(parameters
                        .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                        .ToArray());
            }
            var missing = constructors.SelectMany(c => c.GetParameters())
                .Where(p => !CanResolve(p.ParameterType)).Select(p => p.ParameterType.Name).Distinct();
            throw new InvalidOperationException(
                $"Failed to construct {type.FullName}: unresolved {string.Join(", ", missing)}");
        }
    }

    public static class Mvx
    {
        public static MvxIoCContainer Container { get; private set; } = new MvxIoCContainer();

        /// <summary>Starts again with an empty container.</summary>
        public static void Reset()
        {
            Container = new MvxIoCContainer();
        }

        public static T Resolve<T>() where T : class
        {
            return (T)Container.Resolve(typeof(T));
        }

        public static bool CanResolve<T>() where T : class
        {
            return Container.CanResolve(typeof(T));
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            object value;
            var found = Container.TryResolve(typeof(T), out value);
            resolved = value as T;
            return found;
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            Container.RegisterSingleton(typeof(TInterface), instance);
        }

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Container.RegisterLazySingleton(typeof(TInterface), constructor);
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            Container.RegisterLazySingleton(typeof(TInterface), () => Container.IocConstruct(typeof(TType)));
        }

        public static void ConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            Container.RegisterSingleton(typeof(TInterface), Container.IocConstruct(typeof(TType)));
        }

        public static void RegisterType<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            Container.RegisterType(typeof(TInterface), () => Container.IocConstruct(typeof(TType)));
        }

        public static T IocConstruct<T>() where T : class
        {
            return (T)Container.IocConstruct(typeof(T));
        }
    }
}

namespace Cirrious.MvvmCross.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Windows.Input;
    using Cirrious.CrossCore;

    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression
                       ?? (property.Body as UnaryExpression)?.Operand as MemberExpression;
            if (body == null)
                throw new ArgumentException("Expected a property expression such as () => Property", nameof(property));
            RaisePropertyChanged(body.Member.Name);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Raised at once on the calling thread. MvvmCross by default marshals PropertyChanged
            // onto the user-interface thread through its main-thread dispatcher.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(string.Empty);
        }
    }

    public interface IMvxViewModel
    {
        void Start();
    }

    /// <summary>A request to show a view model, with its navigation values by name.</summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, object parameterValuesObject)
        {
            ViewModelType = viewModelType;
            ParameterValues = new Dictionary<string, object>(StringComparer.Ordinal);
            if (parameterValuesObject == null)
                return;
            if (parameterValuesObject is IDictionary<string, string> values) // taken as the values themselves, as MvvmCross does
            {
                foreach (var pair in values)
                    ParameterValues[pair.Key] = pair.Value;
                return;
            }
            // Values are kept as the objects given. MvvmCross instead turns each property into a
            // string in a bundle. Here, MvxViewModelLoader's Convert parses a value only when its
            // type differs from the parameter's.
            foreach (var property in parameterValuesObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.GetIndexParameters().Length == 0)
                    ParameterValues[property.Name] = property.GetValue(parameterValuesObject);
        }

        public Type ViewModelType { get; }

        public IDictionary<string, object> ParameterValues { get; }
    }

    /// <summary>What the host registers to show and close view models.</summary>
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);

        bool Close(IMvxViewModel viewModel);
    }

    /// <summary>Builds a requested view model: container construction, each Init with the values matched by name, then Start.</summary>
    public static class MvxViewModelLoader
    {
        public static IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = (IMvxViewModel)Mvx.Container.IocConstruct(request.ViewModelType);
            foreach (var init in request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                         .Where(m => m.Name == "Init"))
                init.Invoke(viewModel, init.GetParameters().Select(p => ArgumentFor(p, request.ParameterValues)).ToArray());
            // Start follows the Init calls directly. MvvmCross also calls ReloadState with any
            // saved state between them, which this stub never does.
            viewModel.Start();
            return viewModel;
        }

        private static object ArgumentFor(ParameterInfo parameter, IDictionary<string, object> values)
        {
            object value;
            if (values.TryGetValue(parameter.Name, out value))
                return Convert(value, parameter.ParameterType);
            if (!IsSimple(parameter.ParameterType))
            {
                var complex = Activator.CreateInstance(parameter.ParameterType);
                foreach (var property in parameter.ParameterType.GetProperties().Where(p => p.CanWrite))
                    if (values.TryGetValue(property.Name, out value))
                        property.SetValue(complex, Convert(value, property.PropertyType));
                return complex;
            }
            if (parameter.HasDefaultValue)
                return parameter.DefaultValue;
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                   || type == typeof(DateTime) || type == typeof(Guid);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target.IsEnum)
                return Enum.Parse(target, text);
            if (target == typeof(Guid))
                return Guid.Parse(text);
            return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            return Mvx.Resolve<IMvxViewDispatcher>()
                .ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), parameterValuesObject));
        }
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start()
        {
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return Mvx.Resolve<IMvxViewDispatcher>().Close(viewModel);
        }
    }

    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter = null)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter = null)
        {
            if (CanExecute(parameter))
                _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(Cast(parameter));
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private static T Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public abstract class MvxApplication
    {
        public IMvxAppStart AppStart { get; private set; }

        public virtual void Initialize()
        {
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            AppStart = appStart;
            Mvx.RegisterSingleton(appStart);
        }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            RegisterAppStart(new MvxAppStart<TViewModel>());
        }
    }

    public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            // The hint is passed on as navigation values. The default app start of MvvmCross
            // ignores the hint and shows the view model without values.
            ShowViewModel<TViewModel>(hint);
        }
    }
}
