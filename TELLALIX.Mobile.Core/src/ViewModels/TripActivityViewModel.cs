/*
 * Builds the web address of the trip diary page for the logged-in user and tracks whether the
 * device is offline. Init subscribes to the tool service's connection-change event and then asks
 * for the current connection state. When a connection comes back, the event handler re-announces
 * Url so that a bound view can load the page again.
 */
using System;
using System.Net;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using JetBrains.Annotations;
using TELLALIX.Mobile.Core.ViewModels.Analytics;

namespace TELLALIX.Mobile.Core.ViewModels
{
	[UsedImplicitly]
	public class TripActivityViewModel : BaseViewModel, IAnalytical
	{
		public TripActivityViewModel(ILoggedUser loggedUser, ServiceLayer.PlatformSpecific.IToolService toolsService)
		{
			_loggedUser = loggedUser;
			_toolsService = toolsService;
		}

		private void OnInternetConnectionChanged(object sender, ServiceLayer.PlatformSpecific.InternetConnectionChangedEventArgs e)
		{
			// Losing the connection only sets the flag; Url is re-announced only once the
			// connection is back.
			NoInternetConnection = !e.HasConnection;
			if (NoInternetConnection)
				return;

			RaisePropertyChanged(() => Url);
		}

		public async void Init()
		{
			// Removing the handler before adding it keeps a repeated Init from attaching it twice.
			_toolsService.InternetConnectionChanged -= OnInternetConnectionChanged;
			_toolsService.InternetConnectionChanged += OnInternetConnectionChanged;
			NoInternetConnection = !await _toolsService.IsInternetAvailableAsync();
		}

		public string AnalyticEvent
		{
			get { return "Trip Activity Screen"; }
		}

		public string Url
		{
            get
            {
                // The token is URL-encoded so characters such as '+' or '&' in it cannot break the
                // query string.
                return $"{Settings.SiteUrl}/TripDiary/Index?token={WebUtility.UrlEncode(_loggedUser.User.Token)}";
            }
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

		private readonly ILoggedUser _loggedUser;

		private readonly ServiceLayer.PlatformSpecific.IToolService _toolsService;
		private bool _noInternetConnection;
	}
}
