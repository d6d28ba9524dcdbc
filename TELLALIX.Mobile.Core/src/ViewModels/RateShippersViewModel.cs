/*
 * Builds the address of the shipper rating web page for one of three actions and tracks
 * connectivity for an offline state. Init subscribes to the tool service's connection event,
 * checks whether the internet is available, stores the action and shipper id, then raises Url. Url
 * is rebuilt on every read from the Settings base URL, the logged user's URL-encoded token, and
 * either the current location or the shipper id. When the connection returns, the handler raises
 * Url again so a bound view can reload it. AnalyticEvent is named after the action.
 */
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using TELLALIX.Mobile.Core.Utility.Extensions;
using System;
using System.Globalization;
using System.Net;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class RateShippersViewModel: BaseViewModel, IAnalytical
    {
        public enum RateAction
        {
            Nearby,
            Rate,
            View
        }

        /// <summary>
        /// Read from Settings on each access rather than cached.
        /// </summary>
        private static string _rateShippersBaseUrl => Settings.ShipperRatingUrl;

        private RateAction _action;
        private int? _shipperId =  null;
        private readonly ICurrentLocation _currentLocation;
        private readonly ILoggedUser _loggedUser;
        private bool _noInternetConnection = false;
        private readonly IToolService _toolsService;

        public RateShippersViewModel(ICurrentLocation currentLocation, ILoggedUser loggedUser, IToolService toolsService)
        {
            _currentLocation = currentLocation;
            _loggedUser = loggedUser;
            _toolsService = toolsService;
        }

        private void OnInternetConnectionChanged(object sender, InternetConnectionChangedEventArgs e)
        {
            // Losing the connection only updates the flag. Url is re-raised only when the
            // connection comes back.
            NoInternetConnection = !e.HasConnection;
            if (NoInternetConnection)
            {
                return;
            }

            RaisePropertyChanged(() => this.Url);
        }

        public async void Init(RateAction action, int shipperId)
        {
            // Removing the handler before adding it keeps one subscription even if Init runs more
            // than once.
            _toolsService.InternetConnectionChanged -= OnInternetConnectionChanged;
            _toolsService.InternetConnectionChanged += OnInternetConnectionChanged;
            // Sets the starting offline state; later changes arrive through the handler.
            NoInternetConnection = !(await _toolsService.IsInternetAvailableAsync());

            _action = action;

            // Rate and View need a non-zero shipper id. Nearby accepts 0, and that value is still
            // stored.
            if (action == RateAction.Rate || action == RateAction.View)
            {
                if (shipperId == 0)
                {
                    throw new ArgumentException("This action requires a shipper ID", "action");
                }
            }

            _shipperId = shipperId;
            RaisePropertyChanged(() => this.Url);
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

        public string Url
        {
            get
            {
                switch (_action)
                {
                    case RateAction.Nearby:
                        // The invariant culture keeps '.' as the decimal separator, so latitude
                        // 41.5 gives "lat=41.5" even on a comma-decimal device.
                        return string.Format(CultureInfo.InvariantCulture, "{0}?token={1}&lat={2}&long={3}",
                     _rateShippersBaseUrl,
                     WebUtility.UrlEncode(_loggedUser.User.Token),
                     _currentLocation.Location.Lat,
                     _currentLocation.Location.Lng);
                    case RateAction.Rate:
                        // No separator is inserted: with shipper 42 the result is the base URL
                        // followed directly by "Rate/42?token=...".
                        return string.Format("{0}Rate/{1}?token={2}",
                            _rateShippersBaseUrl,
                            _shipperId.Value,
                            WebUtility.UrlEncode(_loggedUser.User.Token));
                    case RateAction.View:
                        return string.Format("{0}Ratings/{1}?token={2}",
                            _rateShippersBaseUrl,
                            _shipperId.Value,
                            WebUtility.UrlEncode(_loggedUser.User.Token));
                    // Reached only for a RateAction value outside the three named members.
                    default:
                        throw new Exception("Unknown Rate Shippers action");
                }
            }
        }

        public string AnalyticEvent
        {
            // The enum member's name is appended, for example "Rate Shippers View".
            get { return string.Concat("Rate Shippers ", _action); }
        }
    }
}
