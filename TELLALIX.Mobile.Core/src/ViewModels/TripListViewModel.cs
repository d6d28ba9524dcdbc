/*
 * Shows a driver's trips split into active and completed lists. ShowTripListCommand sets the
 * loading flag and runs LoadTrips on a background task. LoadTrips fills both lists from locally
 * stored trips, then starts a server fetch that replaces both lists if it succeeds. A local load
 * failure is shown to the user as a toast, while a server failure is only logged. Other commands
 * toggle whether each section is visible and open a trip's detail screen or the trip activity
 * screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Utility.Extensions;
using JetBrains.Annotations;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public class TripListViewModel : BaseViewModel, IAnalytical
	{
		public TripListViewModel(IDriverTrips driverTrips)
		{
			_driverTrips = driverTrips;
			_toggleVisibilityOfCompletedTripsCommand = new MvxCommand(DoToggleVisibilityOfCompletedTripsCommand);
			_toggleVisibilityOfActiveTripsCommand = new MvxCommand(DoToggleVisibilityOfActiveTripsCommand);
			_showTripCommand = new MvxCommand<TripItem>(DoShowTripCommand);
			_showTripListCommand = new MvxCommand(DoShowTripListCommand);
			_showTripActivityCommand = new MvxCommand(DoShowTripActivityCommand);
		}

		public string AnalyticEvent
		{
			get { return "Trip list screen"; }
		}

		[UsedImplicitly]
		public ObservableCollection<TripItem> ActiveTrips
		{
			get { return _activeTrips; }
			set
			{
				_activeTrips = value;
				RaisePropertyChanged(() => ActiveTrips);
				// ShowFutureTrips is computed from this collection, so it has to be re-announced
				// whenever the collection is replaced.
				RaisePropertyChanged(() => ShowFutureTrips);
			}
		}

		[UsedImplicitly]
		public ObservableCollection<TripItem> CompletedTrips
		{
			get { return _completedTrips; }
			set
			{
				_completedTrips = value;
				RaisePropertyChanged(() => CompletedTrips);
				RaisePropertyChanged(() => ShowPastTrips);
			}
		}

		[UsedImplicitly]
		public bool ActiveTripsVisible
		{
			get { return _activeTripsVisible; }
			set
			{
				_activeTripsVisible = value;
				RaisePropertyChanged(() => ActiveTripsVisible);
			}
		}

		[UsedImplicitly]
		public bool CompletedTripsVisible
		{
			get { return _completedTripsVisible; }
			set
			{
				_completedTripsVisible = value;
				RaisePropertyChanged(() => CompletedTripsVisible);
			}
		}

		[UsedImplicitly]
		public bool ShowFutureTrips
		{
			// The field starts as an empty collection, and LoadTrips always assigns a new one, so
			// Any() has a list to test.
			get { return _activeTrips.Any(); }
		}

		public bool TripsLoading
		{
			get { return _tripsLoading; }
			set
			{
				_tripsLoading = value;
				RaisePropertyChanged(() => TripsLoading);
			}
		}

		[UsedImplicitly]
		public bool ShowPastTrips
		{
			get { return _completedTrips.Any(); }
		}

		[UsedImplicitly]
		public ICommand ToggleVisibilityOfCompletedTripsCommand
		{
			get { return _toggleVisibilityOfCompletedTripsCommand; }
		}

		[UsedImplicitly]
		public ICommand ToggleVisibilityOfActiveTripsCommand
		{
			get { return _toggleVisibilityOfActiveTripsCommand; }
		}

		[UsedImplicitly]
		public ICommand ShowTripActivity
		{
			get { return _showTripActivityCommand; }
		}

		[UsedImplicitly]
		public ICommand ShowTripCommand
		{
			get { return _showTripCommand; }
		}

		[UsedImplicitly]
		public ICommand ShowTripListCommand
		{
			get { return _showTripListCommand; }
		}

		private async void DoShowTripListCommand()
		{
			// TripsLoading is cleared in each catch and again after the try, so the spinner stops
			// on success and on either kind of failure.
			try
			{
				TripsLoading = true;
				await LoadTrips();
			}
			catch (InternetConnectionUnavailableException)
			{
				TripsLoading = false;
				DialogServiceExtensions.ToastAsync("Internet connection unavailable. Can't load new trips");
			}
			catch (Exception e)
			{
				TripsLoading = false;
				e.Log();
				DialogServiceExtensions.ToastAsync("Some error occurred during trips loading, try later.");
			}

			// The awaited task ends once the local trips are published and the server request has
			// been started, so this can run before the server results arrive.
			TripsLoading = false;
		}

		private Task LoadTrips()
		{
			return Task.Factory.StartNew(() =>
			{
				// These start as empty arrays so that the finally block has something to publish
				// even if the local read throws.
				IEnumerable<TripItem> activeTrips = new TripItem[0];
				IEnumerable<TripItem> completedTrips = new TripItem[0];

				try
				{
					var trips = _driverTrips.GetLocalTrips();
					activeTrips = trips.ActiveTrips;
					completedTrips = trips.CompletedTrips;
				}
				catch (Exception ex)
				{
					// The lists are reset to empty and the exception is rethrown, so the caller
					// shows the error toast and no server fetch is started.
					ex.LogWithContext("Error while Loading trips");

					activeTrips = new TripItem[0];
					completedTrips = new TripItem[0];
					TripsLoading = false;

					throw;
				}
				finally
				{
					// This runs on success and on failure, so the lists always reflect the outcome
					// of the local read.
					ActiveTrips = new ObservableCollection<TripItem>(activeTrips);
					CompletedTrips = new ObservableCollection<TripItem>(completedTrips);
					TripsLoading = false;
				}

				// The call is not awaited because it is async void; its results arrive later and
				// overwrite the lists loaded from local storage.
				AsyncLoadTripsFromServer();
			});
		}

		private async void AsyncLoadTripsFromServer()
		{
			try
			{
				var trips = await _driverTrips.GetTripsAsync();
				ActiveTrips = new ObservableCollection<TripItem>(trips.ActiveTrips);
                CompletedTrips = new ObservableCollection<TripItem>(trips.CompletedTrips);
			}
			catch (Exception ex)
			{
				ex.LogWithContext("Failed to get latest trips from server");
			}

			TripsLoading = false;
		}

		private void DoToggleVisibilityOfCompletedTripsCommand()
		{
			// The current value is read from the backing field and flipped; both sections start
			// visible.
			CompletedTripsVisible = !_completedTripsVisible;
		}

		private void DoToggleVisibilityOfActiveTripsCommand()
		{
			ActiveTripsVisible = !_activeTripsVisible;
		}

		private void DoShowTripCommand(TripItem item)
		{
			// The trip's TripOrderId is passed as a navigation parameter named tripId.
			DoShowViewModel<TripViewModel>(new {tripId = item.TripOrderId});
		}

		private void DoShowTripActivityCommand()
		{
			DoShowViewModel<TripActivityViewModel>();
		}

		private readonly ICommand _toggleVisibilityOfCompletedTripsCommand;
		private readonly ICommand _toggleVisibilityOfActiveTripsCommand;
		private readonly ICommand _showTripCommand;
		private readonly ICommand _showTripListCommand;
		private readonly ICommand _showTripActivityCommand;

		private readonly IDriverTrips _driverTrips;

		private ObservableCollection<TripItem> _activeTrips = new ObservableCollection<TripItem>();
		private ObservableCollection<TripItem> _completedTrips = new ObservableCollection<TripItem>();
		private bool _tripsLoading;
		private bool _completedTripsVisible = true;
		private bool _activeTripsVisible = true;
	}
}
