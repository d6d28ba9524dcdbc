/*
 * Collects a new trip's fields through bound properties and a save command. On save it checks that
 * origin and destination are filled, inserts the trip for the signed-in driver, then asks the trip
 * order sync service for a light sync. Init takes the load number and the screen the user came
 * from. After saving, this screen closes, and when the from value was "trips", the trip list is
 * shown again.
 */
using System;
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Strings;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// A trip the driver adds (from a load or by hand): stored as a new trip of the driver and sent by the trip sync.
    /// </summary>
    public class AddTripViewModel : BaseViewModel, IAnalytical
    {
        /// <summary>
        /// The from value passed to Init that makes a successful save reopen the trip list.
        /// </summary>
        private const string FromTrips = "trips";

        private readonly ILoggedUser _loggedUser;
        private readonly ITripDataAccess _tripDataAccess;
        private readonly ITripOrderSyncService _tripOrderSyncService;
        private readonly ICommand _saveCommand;
        private string _from = string.Empty;
        private string _loadNumber = string.Empty;

        public AddTripViewModel(ILoggedUser loggedUser, ITripDataAccess tripDataAccess,
            ITripOrderSyncService tripOrderSyncService)
        {
            _loggedUser = loggedUser;
            _tripDataAccess = tripDataAccess;
            _tripOrderSyncService = tripOrderSyncService;
            _saveCommand = new MvxCommand(DoSaveCommand);
            // The pick-up date defaults to today's local date at midnight.
            PickUpDate = DateTime.Today;
        }

        public string AnalyticEvent
        {
            get { return Utility.Strings.AnalyticEvent.AddTripScreen; }
        }

        public string LoadNumber
        {
            get { return _loadNumber; }
            set
            {
                _loadNumber = value;
                RaisePropertyChanged(() => LoadNumber);
            }
        }

        public string Shipper { get; set; }

        public string Origin { get; set; }

        public string Destination { get; set; }

        public DateTime PickUpDate { get; set; }

        public string Commodity { get; set; }

        public decimal? TotalPay { get; set; }

        public decimal? LoadedPaidMiles { get; set; }

        public string Notes { get; set; }

        [UsedImplicitly]
        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        /// <summary>
        /// Null navigation values become empty strings, so LoadNumber and _from are never null. For
        /// example, Init("123", null) prefills load number 123 and leaves _from empty.
        /// </summary>
        public void Init(string loadId = "", string from = "")
        {
            LoadNumber = loadId ?? string.Empty;
            _from = from ?? string.Empty;
        }

        /// <summary>
        /// MvxCommand runs this async void method without awaiting it, so every exception must be
        /// caught here. The outer catch logs the error and shows a general toast instead.
        /// </summary>
        private async void DoSaveCommand()
        {
            try
            {
                // Whitespace-only text counts as missing. In that case nothing is stored and the
                // screen stays open.
                if (string.IsNullOrWhiteSpace(Origin) || string.IsNullOrWhiteSpace(Destination))
                {
                    "Please enter the origin and the destination of the trip.".ToastAsync();
                    return;
                }
                var userId = _loggedUser.User.Id;
                // The row gets a fresh Guid and SyncType.Created. AppointmentStart repeats
                // PickUpDate, and Created is taken in UTC while PickUpDate is the local date
                // picked.
                var trip = new Trip
                {
                    DriverId = userId,
                    TripStatus = TripOrderStatus.Assigned,
                    LoadNumber = LoadNumber,
                    Shipper = Shipper,
                    Origin = Origin,
                    Destination = Destination,
                    PickUpDate = PickUpDate,
                    AppointmentStart = PickUpDate,
                    Commodity = Commodity,
                    TotalPay = TotalPay,
                    LoadedPaidMiles = LoadedPaidMiles,
                    Notes = Notes,
                    Created = DateTime.UtcNow,
                    CreatedBy = userId,
                    Guid = Guid.NewGuid(),
                    SyncType = SyncType.Created
                };
                _tripDataAccess.Insert(trip);
                // The trip is stored before the sync is attempted. A failed sync is only logged,
                // so the trip stays stored locally and the screen still closes.
                try
                {
                    await _tripOrderSyncService.PerformLightSyncAsync();
                }
                catch (Exception e)
                {
                    e.LogWithContext("Error while syncing trips on creation");
                }

                // This screen is closed first. Only then, when it was opened from the trips list,
                // is a trip list shown on top.
                DoCloseCommand();
                if (_from == FromTrips)
                {
                    DoShowViewModel<TripListViewModel>();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                Message.SomeErrorOccuredTryLater.ToastAsync();
            }
        }
    }
}
