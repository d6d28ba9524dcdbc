/*
 * Shows a load-tracking web page for one load and tracks whether the device is online. Init parses
 * the load id, subscribes to connectivity changes from IToolService and sets the offline flag from
 * an asynchronous check. Url combines the configured tracking address, the load id and the current
 * location, and is announced again whenever the connection returns so the view can reload it.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class LoadCheckinViewModel : BaseViewModel, IAnalytical
    {
        private Guid _loadId;
        private readonly ICurrentLocation _currentLocation;
        private bool _noInternetConnection;
        private readonly IToolService _toolsService;
        public LoadCheckinViewModel(ICurrentLocation currentLocation, IToolService toolsService)
        {
            _currentLocation = currentLocation;
            _toolsService = toolsService;
        }

        private void OnInternetConnectionChanged(object sender, InternetConnectionChangedEventArgs e)
        {
            NoInternetConnection = !e.HasConnection;

            if (NoInternetConnection)
            {
                return;
            }

            // Only a regained connection refreshes Url; losing the connection updates just the
            // offline flag.
            RaisePropertyChanged(() => Url);
        }

        public async void Init(string loadId)
        {
            // Guid.Parse throws on a null or malformed id, and this happens before any handler is
            // attached.
            _loadId = Guid.Parse(loadId);
            RaisePropertyChanged(() => Url);
            // Removing the handler first keeps repeated Init calls from attaching it twice.
            _toolsService.InternetConnectionChanged -= OnInternetConnectionChanged;
            _toolsService.InternetConnectionChanged += OnInternetConnectionChanged;
            NoInternetConnection = !(await _toolsService.IsInternetAvailableAsync());
        }

        public bool NoInternetConnection
        {
            get { return _noInternetConnection; }
            set
            {
                _noInternetConnection = value;
                RaisePropertyChanged(() => NoInternetConnection);
            }
        }

        public String Url
        {
            get
            {
                // Invariant culture writes the coordinates with a dot as the decimal separator
                // whatever the device locale; the location is read on each get, so every refresh
                // uses the latest position.
                return String.Format(CultureInfo.InvariantCulture, "{0}{1}?lat={2}&long={3}",
                    Settings.LoadRadarTrackUrl, _loadId,
                    _currentLocation.Location.Lat, _currentLocation.Location.Lng);
            }
        }

        public string AnalyticEvent
        {
            get { return "Basic Load Track"; }
        }

    }
}
