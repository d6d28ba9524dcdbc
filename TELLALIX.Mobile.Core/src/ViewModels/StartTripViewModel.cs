/*
 * Starts one trip, chosen by Init's trip id, with an optional odometer reading from the bound
 * Odometer text. The start command runs the status change on a background task: a server status
 * call, a local trip row update and a push of updates. A CancellationTokenSource links this to the
 * follow-up step. A failed change cancels it, so the toast, analytics event and screen close are
 * skipped and the screen stays open. Failures are reported by toasts inside DoChangeStatus, not by
 * exceptions.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;
using System.Threading;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class StartTripViewModel : BaseViewModel
    {
        /// <summary>
        /// Null when the odometer text is empty or does not parse; it is then written as the trip's
        /// start odometer just as it is.
        /// </summary>
        private decimal? _odometer;
        private readonly IDriverTrips _driverTrips;
        private readonly ITripDataAccess _tripDataAccess;
        private int _tripId;
        private ITripOrderSyncService _tripOrderSyncService;

        public StartTripViewModel(IDriverTrips driverTrips, ITripDataAccess tripDataAccess, ITripOrderSyncService tripOrderSyncService)
        {
            _driverTrips = driverTrips;
            _tripDataAccess = tripDataAccess;
            _tripOrderSyncService = tripOrderSyncService;
            StartTripCommand = new MvxCommand(DoStartTripCommand);
        }

        private async void DoStartTripCommand()
        {
            var cts = new CancellationTokenSource();
            var ct = cts.Token;
            // The continuation is registered with the same token. If ChangeStatus cancels it, the
            // continuation task ends cancelled, and awaiting it throws an
            // OperationCanceledException that is caught below.
            var infoStartingTask = Task.Factory.StartNew(()=> ChangeStatus(TripOrderStatus.InProgress, cts), ct).ContinueWith((task)=> AfterTaskStatusChanged("Started successfully", "Start a trip(in progress)", ct), ct);
            try
            {
                await infoStartingTask;
            }
            catch (OperationCanceledException)
            {
                // the status change failed and said so; the screen stays open
            }
        }

        private void ChangeStatus(TripOrderStatus newStatus,CancellationTokenSource cts)
        {
            if (DoChangeStatus(newStatus)) return;
            // Cancelling the source is the only way a failure reaches the continuation.
            cts.Cancel();
        }

        public void Init(int tripId)
        {
            _tripId = tripId;
        }

        private bool DoChangeStatus(TripOrderStatus newStatus)
        {
            var success = false;
            try
            {
                // Server first, then local: the local row changes only when ChangeTripStatus did
                // not throw.
                _driverTrips.ChangeTripStatus(_tripId, newStatus);
                Trip trip = _tripDataAccess.Select(_tripId);
                trip.OdometerStart = _odometer;
                trip.TripStatus = newStatus;
                _tripDataAccess.Update(trip, true);
                // Any exception from here on still reaches the catch blocks below and leaves
                // success false.
                _tripOrderSyncService.SendUpdatesOnly();
                success = true;
            }
            catch (HttpStatusResponseNotOkException ex)
            {
                // A 400 response shows a toast hinting at a trip already in progress; other HTTP
                // errors are logged with no toast.
                if (ex.StatusCode == 400)
                {
                    DialogServiceExtensions.ToastAsync("Unable to change trip status. Do you have a trip already in progress?");
                }
                else
                {
                    ex.Log();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                DialogServiceExtensions.ToastAsync("Unable to change trip status");
            }
            return success;
        }

        private void AfterTaskStatusChanged(string toastMessage, string analyticEventName,CancellationToken ct)
        {
            // Throws when the status change failed, which ends the continuation as cancelled
            // before any toast or close.
            ct.ThrowIfCancellationRequested();
            DoAfterTaskStatusChanged(toastMessage, analyticEventName);
        }

        private void DoAfterTaskStatusChanged(string toastMessage, string analyticEventName)
        {
            DialogServiceExtensions.ToastAsync(toastMessage);
            MixPanelExtensions.TrackEvent(analyticEventName);
            CloseCommand.Execute(null);
        }

        public string Odometer
        {
            // Empty string for no value; otherwise the decimal's default ToString text.
            get { return _odometer.HasValue ? _odometer.ToString() : ""; }
            set
            {
                // Blank input clears the value and returns without raising a change notification.
                if (string.IsNullOrWhiteSpace(value))
                {
                    _odometer = null;
                    return;
                }
                decimal res;
                // Text that fails to parse, such as "12a", clears the value.
                if (decimal.TryParse(value, out res))
                {
                    _odometer = res;
                }
                else
                {
                    _odometer = null;
                }
                RaisePropertyChanged(() => Odometer);
            }
        }

        public System.Windows.Input.ICommand StartTripCommand { get; set; }
    }
}
