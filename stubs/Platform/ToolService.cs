// Stand-in for the Android app's device tools (IToolService): the internet counts as there while the backend
// answers a TCP connect (checked at a fixed interval, changes raised as events); mail, links, dialling and
// maps are written out as what the device would do.
namespace Stubs.Platform
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.Entities.Enums;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class ToolService : IToolService
    {
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(3);

        private readonly Uri _backend;
        private readonly TextWriter _output;
        private readonly Timer _timer;
        private readonly object _lock = new object();
        private bool? _available;

        /// <param name="backendUrl">The backend address (Settings.Url); its host and port are tried.</param>
        /// <param name="checkInterval">How often the connection is checked.</param>
        /// <param name="output">Where mail, links, calls and maps are written.</param>
        public ToolService(string backendUrl, TimeSpan checkInterval, TextWriter output)
        {
            _backend = new Uri(backendUrl);
            _output = output;
            _timer = new Timer(_ => IsInternetAvailable(), null, TimeSpan.Zero, checkInterval);
        }

        public event EventHandler<InternetConnectionChangedEventArgs> InternetConnectionChanged;

        public async Task<bool> IsInternetAvailableAsync()
        {
            var available = false;
            using (var client = new TcpClient())
            using (var timeout = new CancellationTokenSource(ConnectTimeout))
            {
                try
                {
                    await client.ConnectAsync(_backend.Host, _backend.Port, timeout.Token);
                    available = true;
                }
                catch (Exception ex) when (ex is SocketException || ex is OperationCanceledException)
                {
                }
            }
            lock (_lock)
            {
                if (_available == available)
                {
                    return available;
                }
                _available = available;
            }
            InternetConnectionChanged?.Invoke(this, new InternetConnectionChangedEventArgs(available));
            return available;
        }

        public bool IsInternetAvailable()
        {
            return Task.Run(IsInternetAvailableAsync).GetAwaiter().GetResult();
        }

        public void SendEmail(string[] to, string subject, string body = "")
        {
            _output.WriteLine($"[mail] To: {string.Join(", ", to)}; Subject: {subject}{Environment.NewLine}{body}");
        }

        public void GoToLink(string link)
        {
            _output.WriteLine($"[link] {link}");
        }

        public void Dial(string number)
        {
            _output.WriteLine($"[dial] {number}");
        }

        public void DrawPathOnExternalMap(Location start, Location destination)
        {
            _output.WriteLine($"[map] route from {start.Lat},{start.Lng} to {destination.Lat},{destination.Lng}");
        }

        public void ShowOnExternalMap(Location location, MapType mapType = MapType.Normal)
        {
            _output.WriteLine($"[map] {location.Lat},{location.Lng} ({mapType})");
        }

        public bool IsEmailAddress(string email)
        {
            return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
