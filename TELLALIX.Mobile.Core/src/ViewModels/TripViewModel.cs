using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore.Platform;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class TripViewModel : SerializableBaseViewModel, IAnalytical
    {        
        #region Properties and fields

        private readonly IDriverTrips _driverTrips;

        private readonly System.Windows.Input.ICommand _acceptTripCommand;
        private readonly System.Windows.Input.ICommand _completeTripCommand;
        private readonly System.Windows.Input.ICommand _rejectTripCommand;
        private readonly System.Windows.Input.ICommand _startTripCommand;
        private readonly System.Windows.Input.ICommand _showManualCheckinCommand;
        private readonly System.Windows.Input.ICommand _showShipperRatingsCommand;
        private readonly System.Windows.Input.ICommand _showRateShipperCommand;        

        private ObservableCollection<TripStopPOI> _tripStopsPoi;        
        private TripOrderStatus _tripOrderStatus;
        private TripOrder _tripOrder;

        private string _coDriver;
        private string _dateCreationString;
        private string _driver;
        private string _equipment;
        private string _idString;
        private string _loadNumber;
        private string _manager;
        private string _notes;
        private string _shipperName;
        private string _thirdPartyCompanyName;
        private string _thirdPartyManagerName;
        private string _weight;

        private bool _canAccept;
        private bool _canComplete;
        private bool _canReject;
        private bool _canStart;

        private bool _hideAcceptButton;
        private bool _hideStartButton;
        private bool _hideRejectButton;
        private bool _hideComplete;

        private int _tripId;

        private decimal? _odometer;

        public event EventHandler TripCompleted;

        public TripViewModel(IMvxJsonConverter mvxJsonConverter, IDriverTrips driverTrips)
            : base(mvxJsonConverter)
        {
            _driverTrips = driverTrips;

            _acceptTripCommand = new MvxCommand(DoAcceptTripCommand);
            _rejectTripCommand = new MvxCommand(DoRejectTripCommand);
            _startTripCommand = new MvxCommand(DoStartTripCommand);
            _completeTripCommand = new MvxCommand(DoCompleteTripCommand);
            _showManualCheckinCommand = new MvxCommand<int>(DoShowManualCheckinCommand);
            _showShipperRatingsCommand = new MvxCommand<int>(DoShowShipperRatingsCommand);
            _showRateShipperCommand = new MvxCommand<int>(DoRateShipperCommand);

            _tripStopsPoi = new ObservableCollection<TripStopPOI>();

            _hideAcceptButton = true;
            _hideComplete = true;
        }

        #region IAnalytical implementation

        public string AnalyticEvent
        {
            get { return "Trip details screen"; }
        }

        #endregion

        #region Notify props

        #region Trip details

        public int TripId
        {
            get { return _tripId; }
            set
            {
                _tripId = value;
                RaisePropertyChanged(() => TripId);
            }
        }

        public string IdString
        {
            get { return _idString; }
            set
            {
                _idString = value;
                RaisePropertyChanged(() => IdString);
            }
        }

        public string Driver
        {
            get { return _driver; }
            set
            {
                _driver = value;
                RaisePropertyChanged(() => Driver);
            }
        }

        public string Manager
        {
            get { return _manager; }
            set
            {
                _manager = value;
                RaisePropertyChanged(() => Manager);
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                RaisePropertyChanged(() => Notes);
            }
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

        public string OdometerStart
        {
            get
            {
                if (_odometer.HasValue)
                    return _odometer.ToString();

                return "";
            }
            set
            {
                _odometer = string.IsNullOrEmpty(value) ? null : (decimal?)decimal.Parse(value);
                RaisePropertyChanged(() => OdometerStart);
            }
        }

        public string DateCreationString
        {
            get { return _dateCreationString; }
            set
            {
                _dateCreationString = value;
                RaisePropertyChanged(() => DateCreationString);
            }
        }

        public string CoDriver
        {
            get { return _coDriver; }
            set
            {
                _coDriver = value;
                RaisePropertyChanged(() => CoDriver);
            }
        }

        public string Equipment
        {
            get { return _equipment; }
            set
            {
                _equipment = value;
                RaisePropertyChanged(() => Equipment);
            }
        }

        public TripOrderStatus TripOrderStatus
        {
            get { return _tripOrderStatus; }
            set
            {
                _tripOrderStatus = value;
                
                RaisePropertyChanged(() => TripOrderStatus);
                RaisePropertyChanged(() => Status);                
            }
        }

        public string Status
        {
            get { return _tripOrderStatus.GetStringValue(); }
        }

        public string ShipperName
        {
            get { return _shipperName; }
            set
            {
                _shipperName = value;
                RaisePropertyChanged(() => ShipperName);
            }
        }
        
        public string ThirdPartyCompanyName
        {
            get { return _thirdPartyCompanyName; }
            set
            {
                _thirdPartyCompanyName = value;
                RaisePropertyChanged(() => ThirdPartyCompanyName);
            }
        }

        public string ThirdPartyManagerName 
        {
            get { return _thirdPartyManagerName; }
            set
            {
                _thirdPartyManagerName = value;
                RaisePropertyChanged(() => ThirdPartyManagerName);
            }
        }

        public string Weight
        {
            get { return _weight; }
            set
            {
                _weight = value;
                RaisePropertyChanged(() => Weight);
            }
        }

        public ObservableCollection<TripStopPOI> TripStopsPoi
        {
            get { return _tripStopsPoi; }
            set
            {
                _tripStopsPoi = value;
                RaisePropertyChanged(() => TripStopsPoi);
            }
        }       

        #endregion

        #region Buttons

        public bool CanStart
        {
            get { return _canStart; }
            set
            {
                _canStart = value;
                TripOrderStatus = TripOrderStatus; //hack
                TripStopsPoi = TripStopsPoi;
                RaisePropertyChanged(() => CanStart);
                RaisePropertyChanged(() => TripOrderStatus);
                RaisePropertyChanged(() => TripStopsPoi);
            }
        }

        public bool CanAccept
        {
            get { return _canAccept; }
            set
            {
                _canAccept = value;
                RaisePropertyChanged(() => CanAccept);
            }
        }

        public bool CanComplete
        {
            get { return _canComplete; }
            set
            {
                _canComplete = value;
                RaisePropertyChanged(() => CanComplete);
            }
        }

        public bool CanReject
        {
            get { return _canReject; }
            set
            {
                _canReject = value;
                RaisePropertyChanged(() => CanReject);
            }
        }

        public bool HideComplete
        {
            get { return _hideComplete; }
            set
            {
                _hideComplete = value;
                RaisePropertyChanged(() => HideComplete);
            }
        } 

        public bool HideAcceptButton
        {
            get { return _hideAcceptButton; }
            set
            {
                _hideAcceptButton = value;
                RaisePropertyChanged(() => HideAcceptButton);
                RaisePropertyChanged(() => HideRejectButton);
            }
        }

        public bool HideStartButton
        {
            get { return _hideStartButton; }
            set
            {
                _hideStartButton = value;
                RaisePropertyChanged(() => HideStartButton);
            }
        }     

        public bool HideRejectButton
        {
            get { return _hideRejectButton; }
            set
            {
                _hideRejectButton = value;
                RaisePropertyChanged(() => HideAcceptButton);
                RaisePropertyChanged(() => HideRejectButton);
            }
        }

        #endregion

        #endregion

        #region Commands

        public System.Windows.Input.ICommand AcceptTripCommand
        {
            get { return _acceptTripCommand; }
        }

        public System.Windows.Input.ICommand RejectTripCommand
        {
            get { return _rejectTripCommand; }
        }

        public System.Windows.Input.ICommand CompleteTripCommand
        {
            get { return _completeTripCommand; }
        }

        public System.Windows.Input.ICommand StartTripCommand
        {
            get { return _startTripCommand; }
        }

        public System.Windows.Input.ICommand ShowManualCheckinCommand 
        {
            get { return _showManualCheckinCommand; }
        }

        public System.Windows.Input.ICommand ShowShipperRatingsCommand
        {
            get { return _showShipperRatingsCommand; }
        }

        public System.Windows.Input.ICommand ShowRateShipperCommand
        {
            get { return _showRateShipperCommand; }
        }

        #endregion

        #endregion

        #region Methods
        public void Init(string tripId)
        {
            _tripId = Convert.ToInt32(tripId);
        }

        public async void ShowTrip()
        {            
            _tripStopsPoi.Clear();
            await Task.Factory.StartNew(LoadTrip).Unwrap();

            try
            {
                var tripStatus = _tripOrder.TripStatus;

                CoDriver = _tripOrder.CoDriver ?? string.Empty;
                TripId = _tripOrder.Id;
                IdString = string.Format("Order # {0}", string.IsNullOrWhiteSpace(_tripOrder.LoadNumber) ? _tripOrder.Id.ToString() : _tripOrder.LoadNumber);
                Notes = _tripOrder.Notes ?? string.Empty;
                DateCreationString = _tripOrder.Created.ToString("MM/dd/yyyy HH:mm");
                Equipment = _tripOrder.EquipmentTypeId.ToString();

                _tripOrderStatus = tripStatus;
                LoadNumber = _tripOrder.LoadNumber;                
                ShipperName = _tripOrder.Shipper;
                ThirdPartyCompanyName = _tripOrder.ThirdPartyCompanyName;
                ThirdPartyManagerName = _tripOrder.ThirdPartyManagerName;
                Weight = _tripOrder.TotalWeight.ToString();
                OdometerStart = _tripOrder.OdometerStart.HasValue ? _tripOrder.OdometerStart.Value.ToString() : null;

                if (_tripOrder.TripStops != null)
                {
                    var tripStops = _tripOrder.TripStops;
                    var tripStopsPoi = new List<TripStopPOI>();

                    for (int i = 0; i < tripStops.Count(); i++)
                    {                        
                        var ts = tripStops[i];
                        var hasCheckedIn = _driverTrips.HasCheckedIn(_tripId, ts.PoiId);

                        var tripStopPoi = new TripStopPOI
                        {
                            POI_Name = ts.PointOfInterest.Name,
                            POI_address1 = ts.PointOfInterest.Address1,
                            POI_city = ts.PointOfInterest.City,
                            POI_st = ts.PointOfInterest.State,
                            POI_zip_code = ts.PointOfInterest.PostalCode,
                            Arrival = ts.Arrival,
                            Departure = ts.Departure,
                            StopWeight = ts.StopWeight,
                            ContactName = ts.ContactName,
                            ContactPhone = ts.ContactPhone, 
                            Lat = ts.PointOfInterest.AddressLat,
                            Lng = ts.PointOfInterest.AddressLong,
                            Sequence = ts.Sequence, 
                            StopType = ts.StopType,
                            Position = i,
                            Notes = ts.Notes,
                            CanCheckIn = _tripOrder.TripStatus != TripOrderStatus.Completed && !hasCheckedIn,
                            HasCheckedIn = hasCheckedIn,
                            Visible = tripStatus != TripOrderStatus.Completed
                        };
                        
                        tripStopsPoi.Add(tripStopPoi);
                    }

                    var orderedTripStopsPoi = tripStopsPoi.OrderBy(ts => ts.Sequence);

                    _tripStopsPoi = new ObservableCollection<TripStopPOI>(orderedTripStopsPoi);
                }

                SetButtons();
            }
            catch (Exception e)
            {
                e.Log();
                HideAcceptButton = true;
                HideComplete = true;
            }
        }

        private async Task LoadTrip()
        {
            try
            {
                _tripOrder = await _driverTrips.GetTripDetails(_tripId);
            }
            catch (ErrorOnTripOrderLoadException exception)
            {
                exception.Log();
                "Some error occurred during trip loading, try later.".ToastAsync();
            }
            catch (InternetConnectionUnavailableException)
            {
                ("Internet connection unavailable. Can't load this trip.").ToastAsync();
            }
            catch (UnauthorizedAccessException exception)
            {
                var message = exception.Message;
                var title = "Can't load trip";
                var ok = "OK";
                OKPressed okPressed = DoDashboardNavigation;
                message.ShowAlert(title, ok, okPressed);
            }
            catch (Exception exception)
            {
                ("Some error occurred during trip load.\n" + exception.Message).ShowAlertWithOkBtn("Error");
            }            
        }

        private async void DoAcceptTripCommand()
        {
            try
            {
                if (!_canAccept) 
                {                    
                    return;
                }

                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;

                await Task.Factory.StartNew(() => ChangeStatus(TripOrderStatus.Assigned, cts), ct)
                .ContinueWith(t =>
                    {
                        ct.ThrowIfCancellationRequested();
                        _driverTrips.SetTripAsCurrent(_tripOrder);
                    }, ct)
                .ContinueWith(t => AfterTaskStatusChanged("Accepted successfully", "Accept a trip", ct), ct);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private async void DoRejectTripCommand()
        {
            try
            {
                if (!_canReject) {
                    return;
                }

                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;

                await Task.Factory.StartNew(() => ChangeStatus(TripOrderStatus.UnAssigned, cts), ct)
                    .ContinueWith(t => AfterTaskStatusChanged("Declined successfully", "Decline a trip", ct), ct);

                if (ct.IsCancellationRequested)
                    return;

                CloseCommand.Execute(null);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private async void DoCompleteTripCommand()
        {
            try
            {
                if (!_canComplete) {
                    return;
                }

                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;

                await Task.Factory.StartNew(() => ChangeStatus(TripOrderStatus.Completed, cts), ct)
                    .ContinueWith(t => AfterTaskStatusChanged("Completed successfully", "Complete a trip", ct), ct)
                    .ContinueWith(t =>
                    {
                        ct.ThrowIfCancellationRequested();
                        if (TripCompleted != null)
                            TripCompleted(this, EventArgs.Empty);
                    }, ct);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private void DoStartTripCommand()
        {
            try 
            {
                if (!_canStart) {
                    return;
                }
                this.DoShowViewModel<StartTripViewModel>(new { tripId = _tripId });
            } 
            catch (Exception ex) 
            {
                ex.Log();
            }
        }

        private void ChangeStatus(TripOrderStatus newStatus, CancellationTokenSource cts)
        {
            var success = DoChangeStatus(newStatus);

            if (!success)
            {
                cts.Cancel();
                return;
            }
           
            TripOrderStatus = newStatus;
        }
               
        private bool DoChangeStatus(TripOrderStatus newStatus)
        {
            var success = false;

            try
            {
                _driverTrips.ChangeTripStatus(_tripId, newStatus);
                success = true;

            }
            catch (HttpStatusResponseNotOkException ex)
            {
                if (ex.StatusCode == 400)
                {                    
                    ("Unable to change trip status. Do you have a trip already in progress?").ToastAsync();
                }
                else
                {
                    ex.Log();
                }
            }
            catch(Exception ex)
            {
                ex.Log();
                "Unable to change trip status".ToastAsync();
            }

            return success;
        }

        private void AfterTaskStatusChanged(string toastMessage, string analyticEventName, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            DoAfterTaskStatusChanged(toastMessage, analyticEventName);
        }

        private void DoAfterTaskStatusChanged(string toastMessage, string analyticEventName)
        {
            SetButtons();
            toastMessage.ToastAsync();
            analyticEventName.TrackEvent(null);
        }        

        private void DoShowManualCheckinCommand(int position)
        {
            var tsPoi = _tripStopsPoi[position];
            if (tsPoi == null) {
                return;
            }
            var ts = _tripOrder.TripStops[tsPoi.Position];

            var tsJsonString = SerializeToJson(ts);
            var parameter = new Dictionary<string, string>
                {
                    { "parameter", tsJsonString }
                };

            this.DoShowViewModel<ManualCheckinViewModel>(parameter);
        }

        private void DoShowShipperRatingsCommand(int position)
        {
            var tsPoi = _tripStopsPoi[position];
            if (tsPoi == null)
            {
                return;
            }
            var ts = _tripOrder.TripStops[tsPoi.Position];

            this.DoShowViewModel<RateShippersViewModel>(new { action = RateShippersViewModel.RateAction.View, shipperId = ts.PoiId.ToString() });
        }

        private void DoRateShipperCommand(int position)
        {
            var tsPoi = _tripStopsPoi[position];
            if (tsPoi == null)
            {
                return;
            }
            var ts = _tripOrder.TripStops[tsPoi.Position];

            this.DoShowViewModel<RateShippersViewModel>(new { action = RateShippersViewModel.RateAction.Rate, shipperId = ts.PoiId.ToString() });           
        }                
        
        private void SetButtons()
        {            
            switch (_tripOrderStatus)
            {
                case TripOrderStatus.Pending:
                    HideAcceptButton = false;
                    HideRejectButton = false;
                    HideComplete = true;
                    HideStartButton = true;
                    CanStart = false;
                    CanAccept = true;
                    CanReject = true;
                    CanComplete = false;
                    break;
                case TripOrderStatus.Assigned:
                    HideAcceptButton = true;
                    HideRejectButton = true;
                    HideComplete = true;
                    HideStartButton = false;
                    CanStart = true;
                    CanAccept = false;
                    CanReject = false;
                    CanComplete = false;
                    break;
                case TripOrderStatus.InProgress:
                    HideAcceptButton = true;
                    HideRejectButton = true;
                    HideComplete = false;
                    HideStartButton = true;
                    CanStart = false;
                    CanAccept = false;
                    CanReject = false;
                    CanComplete = true;
                    break;
                case TripOrderStatus.UnAssigned:
                    HideAcceptButton = false;
                    HideRejectButton = true;
                    HideComplete = true;
                    HideStartButton = true;
                    CanStart = false;
                    CanAccept = true;
                    CanReject = false;
                    CanComplete = false;
                    break;
                case TripOrderStatus.Completed:
                    HideAcceptButton = true;
                    HideRejectButton = true;
                    HideComplete = true;
                    HideStartButton = true;
                    CanStart = false;
                    CanAccept = false;
                    CanReject = false;
                    CanComplete = false;
                    break;
                default:
                    HideAcceptButton = true;
                    HideRejectButton = true;
                    HideComplete = true;
                    HideStartButton = true;
                    CanStart = false;
                    CanAccept = false;
                    CanReject = false;
                    CanComplete = false;
                    break;
            }
        }

        private bool DoDashboardNavigation()
        {            
            this.DoShowViewModel<OverviewViewModel>();
            return true;
        }

        #endregion
    }
}
