using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TELLALIX.Host;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.ViewModels;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    /// <summary>
    ///     The app as the host example starts it: the backend stand-in on 127.0.0.1 (one for all tests),
    ///     the platform stand-ins, a fresh data folder, and the presenter that the tests drive.
    /// </summary>
    public sealed class AppHarness
    {
        private static readonly Lazy<string> BackendUrl =
            new Lazy<string>(() => StartBackend("--trips", Path.Combine(AppContext.BaseDirectory, "trips.json")));

        /// <param name="backend">The backend's URL; none: the one the tests share.</param>
        /// <param name="dataFolder">The data folder of an earlier start; none: a fresh one.</param>
        public AppHarness(string answers = "", string backend = null, string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "tellalix-" + Guid.NewGuid().ToString("N"));
            Presenter = new Setup
            {
                BackendUrl = backend ?? Backend, DataFolder = DataFolder, Input = new StringReader(answers), Output = Output
            }.Start();
        }

        public static string Backend => BackendUrl.Value;

        public string DataFolder { get; }

        /// <summary>What the stand-ins printed; ToString gives the text.</summary>
        public TextWriter Output { get; } = new Printout();

        public TextPresenter Presenter { get; }

        public T Screen<T>() where T : class, IMvxViewModel
        {
            var screen = Presenter.WaitFor<T>();
            if (screen == null)
                throw new TimeoutException($"{typeof(T).Name} not shown; on screen: {Presenter.Current?.GetType().Name}\n{Output}");
            return screen;
        }

        /// <summary>Signs a new driver up through the registration screen; gives the main screen.</summary>
        public MainViewModel SignUp(string password = "secret1")
        {
            Screen<AuthenticationViewModel>().ShowRegistrationCommand.Execute(null);
            var registration = Screen<RegistrationViewModel>();
            Email = $"driver{Guid.NewGuid():N}@example.com";
            registration.Login = Email;
            registration.Password = password;
            registration.SignUpCommand.Execute(null);
            return Screen<MainViewModel>();
        }

        /// <summary>The login of the driver that <see cref="SignUp"/> registered.</summary>
        public string Email { get; private set; }

        /// <summary>Waits until the condition holds (background work of the view models).</summary>
        public static void Until(Func<bool> condition, int timeoutMilliseconds = 20000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("condition not met in time");
                Thread.Sleep(50);
            }
        }

        private sealed class Printout : StringWriter
        {
            public override void Write(char value)
            {
                lock (this) base.Write(value);
            }

            public override void Write(string value)
            {
                lock (this) base.Write(value);
            }

            public override void Write(char[] buffer, int index, int count)
            {
                lock (this) base.Write(buffer, index, count);
            }

            public override void WriteLine(string value)
            {
                lock (this) base.WriteLine(value);
            }

            public override string ToString()
            {
                lock (this) return base.ToString();
            }
        }

        /// <summary>Starts a backend stand-in on a free port, with these arguments besides the URL; gives its URL.</summary>
        internal static string StartBackend(params string[] arguments)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var args = new[] { "--urls", url }.Concat(arguments).ToArray();
            Task.Run(() => System.Reflection.Assembly.Load("Backend").EntryPoint.Invoke(null, new object[] { args }));
            Until(() =>
            {
                try
                {
                    using (var client = new TcpClient()) client.Connect(IPAddress.Loopback, new Uri(url).Port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
            return url;
        }
    }
}
