/*
 * Loads recap data on a worker task: GetRecapData asks the IRecapTable for the current time
 * statistics and for the recap table of Date, then ShowRecapTableData and ShowRecapTable copy them
 * into fields that the read-only properties expose for binding. Each of those two steps ends by
 * raising change notifications for all properties. The time values are kept as maximum and current
 * value pairs in minutes, next to formatted HH:mm strings. Apart from loading, the enable-logbook
 * command turns logs on for the logged user, and ShowDisabledOverlay follows that user's
 * LogsEnabled flag.
 */
namespace TELLALIX.Mobile.Core.ViewModels
{
    #region Namespaces

    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using AccessLayer.DataBase;

    using BusinessLayer;

    using Cirrious.MvvmCross.ViewModels;

    using Entities;
    using Entities.DB;

    using ServiceLayer.Web;

    using Utility.Configuration;
    using Utility.Extensions;

    #endregion

    /// <summary>
    ///  Recap
    /// </summary>
    public class RecapViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Shown in all four time-remaining strings until a load replaces them; ShowRecapTable
        /// replaces the cycle string and ShowRecapTableData replaces the other three.
        /// </summary>
        private const string Loading = "Loading...";
        private readonly IRecapTable _recapTable;
        private readonly ICommand _getRecapDataCommand;
        private readonly ICommand _enableLogbookCommand;
        /// <summary>
        /// ShowRecapTable replaces both row collections with new instances instead of changing them
        /// in place, so bindings only see new rows through the notification it raises.
        /// </summary>
        private ObservableCollection<RecapTableRow> _recapTableRows;
        private ObservableCollection<RecapTableRow> _recapSummaryRows;
        /// <summary>
        /// Both show methods write this field, and ShowRecapTable runs last, so after a load it
        /// holds the recap table's duty cycle.
        /// </summary>
        private DutyCycle _dutyCycle;
        private string _resetTimeout;
        private decimal _availableHours;
        /// <summary>
        /// The duty cycle's day count minus one, set in ShowRecapTableData.
        /// </summary>
        private double _totalLastDays;

        /// <summary>
        /// Each Max/Value pair is in minutes; the maximum comes from the duty cycle, except the
        /// break maximum, which is fixed.
        /// </summary>
        private double _maxBreak;
        private double _breakValue;
        private double _maxDriving;
        private double _drivingValue;
        private double _maxShift;
        private double _shiftValue;
        private double _maxCycle;
        private double _cycleValue;
        private bool _showTable;
        private bool _showTimers;
        private bool _showDisabledOverlay;
        private readonly IUserDataAccess _userDataAccess;
        private readonly IAuthorize _authorize;
        private readonly ILoggedUser _loggedUser;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RecapViewModel" /> class.
        /// </summary>
        public RecapViewModel(IRecapTable recapTable, IAuthorize authorize, IUserDataAccess userDataAccess, ILoggedUser loggedUser)
        {
            // Created empty so bindings have non-null collections before the first load.
            _recapTableRows = new ObservableCollection<RecapTableRow>();
            _recapSummaryRows = new ObservableCollection<RecapTableRow>();
            _recapTable = recapTable;
            // The table starts visible and the timers hidden, matching the inverse rule that the
            // ShowTable and ShowTimers setters keep.
            _showTable = true;
            _showTimers = true;
            CycleTimeRemainingString = Loading;
            ShiftTimeRemainingString = Loading;
            DriveTimeRemainingString = Loading;
            TimeUntilBreakString = Loading;

            // Each pair starts equal at 1, so any value-to-maximum ratio reads 1 and no maximum is
            // zero until the loaded data replaces them.
            _maxBreak = 1;
            _breakValue = 1;
            _maxDriving = 1;
            _drivingValue = 1;
            _maxShift = 1;
            _shiftValue = 1;
            _maxCycle = 1;
            _cycleValue = 1;

            _authorize = authorize;
            _userDataAccess = userDataAccess;
            _loggedUser = loggedUser;

            // Stays empty until ShowRecapTableData formats the restart time-out.
            _resetTimeout = string.Empty;

            _getRecapDataCommand = new MvxCommand(DoGetRecapDataCommand);
            _enableLogbookCommand = new MvxCommand(DoEnableLogbookCommand);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a GetRecapDataCommand
        /// </summary>
        public ICommand GetRecapDataCommand
        {
            get
            {
                return _getRecapDataCommand;
            }
        }

        /// <summary>
        /// Gets the EnableLogbook.
        /// </summary>
        public ICommand EnableLogbook
        {
            get
            {
                return _enableLogbookCommand;
            }
        }

        /// <summary>
        /// Gets recap table rows
        /// </summary>
        public ObservableCollection<RecapTableRow> RecapTableRows
        {
            get
            {
                return _recapTableRows;
            }
        }

        /// <summary>
        /// Gets recap table rows
        /// </summary>
        public ObservableCollection<RecapTableRow> RecapSummaryRows
        {
            get
            {
                return _recapSummaryRows;
            }
        }

        /// <summary>
        /// Gets DutyCycle
        /// </summary>
        public DutyCycle DutyCycle
        {
            get
            {
                return _dutyCycle;
            }
        }

        /// <summary>
        /// Gets or sets time until break
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Reviewed. Suppression is OK here.")]
        public string TimeUntilBreakString { get; set; }

        /// <summary>
        /// Gets reset timeout
        /// </summary>
        public string ResetTimeout
        {
            get
            {
                return _resetTimeout;
            }
        }

        /// <summary>
        /// Gets available hours
        /// </summary>
        public decimal AvailableHours
        {
            get
            {
                return _availableHours;
            }
        }

        /// <summary>
        /// Gets toal last days
        /// </summary>
        public double TotalLastDays
        {
            get
            {
                return _totalLastDays;
            }
        }

        /// <summary>
        /// Gets MaxBreak
        /// </summary>
        public double MaxBreak
        {
            get
            {
                return _maxBreak;
            }
        }

        /// <summary>
        /// Gets BreakValue
        /// </summary>
        public double BreakValue
        {
            get
            {
                return _breakValue;
            }
        }

        /// <summary>
        /// Gets MaxDriving
        /// </summary>
        public double MaxDriving
        {
            get
            {
                return _maxDriving;
            }
        }

        /// <summary>
        /// Gets DrivingValue
        /// </summary>
        public double DrivingValue
        {
            get
            {
                return _drivingValue;
            }
        }

        /// <summary>
        /// Gets MaxShift
        /// </summary>
        public double MaxShift
        {
            get
            {
                return _maxShift;
            }
        }

        /// <summary>
        /// Gets ShiftValue
        /// </summary>
        public double ShiftValue
        {
            get
            {
                return _shiftValue;
            }
        }

        /// <summary>
        /// Gets MaxCycle
        /// </summary>
        public double MaxCycle
        {
            get
            {
                return _maxCycle;
            }
        }

        /// <summary>
        /// Gets CycleValue
        /// </summary>
        public double CycleValue
        {
            get
            {
                return _cycleValue;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Sets the overlay from the logged user's LogsEnabled flag before anything else is shown.
        /// </summary>
        public void Init()
        {
            UpdateLogActive();
        }
        #region Properties

        #region Flags
        /// <summary>
        /// Shows tables
        /// </summary>
        public bool ShowTable
        {
            get
            {
                return _showTable;
            }

            // Keeps ShowTimers the inverse of ShowTable and notifies both, so a view bound to
            // either one switches together with the other.
            set
            {
                _showTable = value;
                _showTimers = !value;
                RaisePropertyChanged(() => ShowTimers);
                RaisePropertyChanged(() => ShowTable);
            }
        }

        /// <summary>
        /// Shows Timers
        /// </summary>
        public bool ShowTimers
        {
            get
            {
                return _showTimers;
            }

            // Same pairing as ShowTable, seen from the timer side.
            set
            {
                _showTimers = value;
                _showTable = !value;
                RaisePropertyChanged(() => ShowTimers);
                RaisePropertyChanged(() => ShowTable);
            }
        }
        #endregion

        #region Date
        /// <summary>
        /// Gets or sets the Date
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Reviewed. Suppression is OK here.")]
        public DateTime Date { get; set; }
        #endregion

        #endregion
        #region Commands

        /// <summary>
        /// Does commant for getting recap data
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
        private async void DoGetRecapDataCommand()
        {
            // GetRecapData runs on a worker task; awaiting it rethrows its exception here, where
            // it is logged, because an exception escaping this async void method would not reach
            // any caller.
            try
            {
                await Task.Factory.StartNew(GetRecapData);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The get recap data.
        /// </summary>
        private void GetRecapData()
        {
            var sw = new Stopwatch();
            sw.Start();
            // Both queries finish before any field changes. The statistics are applied before the
            // table, so the table's duty cycle and cycle values are the ones left in place.
            DailyTimeStatistic recapTableData = _recapTable.GetCurrentTimeStatistic();
            RecapTableOnly recapTableOnly = _recapTable.GetRecapTableData(Date);
            sw.Restart();
            ShowRecapTableData(recapTableData);
            ShowRecapTable(recapTableOnly);
        }

        private void ShowRecapTableData(DailyTimeStatistic recapTableData)
        {
            _dutyCycle = recapTableData.DutyCycle;
            TimeUntilBreakString = ToHourMinutesString(recapTableData.TimeUntilNextBreak);
            DriveTimeRemainingString = ToHourMinutesString(recapTableData.DrivingLeft);
            ShiftTimeRemainingString = ToHourMinutesString(recapTableData.ShiftLeft);
            // The break maximum is a fixed 480 minutes (8 hours); the driving, cycle and shift
            // maxima come from the duty cycle limits.
            _maxBreak = 8 * 60;
            _maxDriving = _dutyCycle.DrivingLimit.TotalMinutes;
            _maxCycle = _dutyCycle.CycleHours.TotalMinutes;
            _maxShift = _dutyCycle.OnDutyLimit.TotalMinutes;
            // Negative remaining times are clamped to 0, so a value never drops below the empty
            // end of its range; e.g. -15 minutes of driving left gives 0.
            _breakValue = Math.Max(0, recapTableData.TimeUntilNextBreak.TotalMinutes);
            _drivingValue = Math.Max(0, recapTableData.DrivingLeft.TotalMinutes);
            _shiftValue = Math.Max(0, recapTableData.ShiftLeft.TotalMinutes);
            // For example, a 34-hour restart time-out gives "34hr"; fractional hours keep their
            // decimals.
            _resetTimeout = string.Format("{0}hr", _dutyCycle.RestartTimeOut.TotalHours);
            double totalLastDaysFromCommonData = _dutyCycle.Days.TotalDays;
            // For example, a duty cycle of 8 days gives 7.
            _totalLastDays = totalLastDaysFromCommonData - 1;
            // The string properties are plain auto-properties that raise no notification
            // themselves, so this single notification for all properties is what refreshes their
            // bindings.
            this.RaiseAllPropertiesChanged();
        }

        private void ShowRecapTable(RecapTableOnly recapTableOnly)
        {
            // The last four rows are the summary, and the table gets every row before them; e.g.
            // 10 rows give rows 0 to 5 here and rows 6 to 9 below. With fewer than four rows the
            // count passed to GetRange is negative and it throws, which DoGetRecapDataCommand
            // catches and logs.
            var rows = recapTableOnly.RecapTableRows.ToList().GetRange(0, recapTableOnly.RecapTableRows.Count - 4);
            // With at least two kept rows, the second-to-last one is dropped; e.g. 6 kept rows
            // lose index 4 and leave 5.
            if (rows.Count > 1)
            {
                rows.RemoveAt(rows.Count - 2);
            }

            _recapTableRows = new ObservableCollection<RecapTableRow>(rows);
            _recapSummaryRows = new ObservableCollection<RecapTableRow>(recapTableOnly.RecapTableRows.ToList().GetRange(recapTableOnly.RecapTableRows.Count - 4, 4));
            _dutyCycle = recapTableOnly.DutyCycle;
            // The cycle value is not clamped here, but ToHourMinutesString turns a negative
            // remainder into "00:00".
            CycleTimeRemainingString = ToHourMinutesString(recapTableOnly.RemainingCycleHours);
            _cycleValue = recapTableOnly.RemainingCycleHours.TotalMinutes;
            _availableHours = recapTableOnly.RemainingCycleHours.ToDecimalHours();
            this.RaiseAllPropertiesChanged();
        }
        #endregion
        #endregion
        
        #region ToStringHourMinutes

        /// <summary>
        /// Converts time intervals to string HH:mm
        /// </summary>
        /// <param name="span">time interval</param>
        /// <returns>String in the required format</returns>
        public string ToHourMinutesString(TimeSpan span)
        {
            // Rounds to whole minutes and clamps negatives to zero; e.g. 149.6 minutes becomes 150
            // and gives "02:30". Hours are not wrapped at 24, so 30 hours gives "30:00".
            double timeMin = Math.Max(0, Math.Round(span.TotalMinutes));
            // The cast comes before division, so this is integer division with the remainder taken
            // below.
            int totalHours = (int)timeMin / 60;
            var totalMin = (int)timeMin % 60;
            return totalHours.ToString("00") + ":" + totalMin.ToString("00");
        }
        #endregion

        #region Resolution limit logic

        /// <summary>
        /// Gets or sets the TimeRemainingCycle.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Reviewed. Suppression is OK here.")]
        public string CycleTimeRemainingString { get; set; }

        /// <summary>
        /// Gets or sets the TimeRemainingShift.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Reviewed. Suppression is OK here.")]
        public string ShiftTimeRemainingString { get; set; }

        /// <summary>
        /// Gets or sets the TimeRemainingDrive.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Reviewed. Suppression is OK here.")]
        public string DriveTimeRemainingString { get; set; }
        #endregion

        #region Submitting logs to the driver

        /// <summary>
        /// Enables the log and sends it to the interface and the base
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        private void DoEnableLogbookCommand()
        {
            // enable logs
            _loggedUser.User.LogsEnabled = true;

            // update user
            _userDataAccess.Update(_loggedUser.User, true);

            // hide button and menubutton
            ShowDisabledOverlay = false;

            // by request
            Task.Factory.StartNew(() =>
                {
                    // Runs after the command returns, once logs are enabled and saved locally.
                    // Only when ChangeProfile returns true is NeedSync cleared and the user saved
                    // again; otherwise the flag stays set, and any exception is logged here.
                    try
                    {
                        // if user could send profile request
                        if (_authorize.ChangeProfile(_loggedUser.User))
                        {
                            // disable flag
                            _loggedUser.User.NeedSync = false;
                            _userDataAccess.Update(_loggedUser.User, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                });
        }

        /// <summary>
        /// Shows/hides overlay and menu button for interface of the driver
        /// </summary>
        public bool ShowDisabledOverlay
        {
            get
            {
                return _showDisabledOverlay;
            }

            set
            {
                // The setter always raises a notification, even when the value does not change.
                _showDisabledOverlay = value;
                RaisePropertyChanged(() => ShowDisabledOverlay);
            }
        }

        /// <summary>
        /// Updates menu buttons and overlay
        /// </summary>
        public void UpdateLogActive()
        {
            // The overlay is shown exactly when logs are disabled; DoEnableLogbookCommand hides it
            // directly without calling this method.
            if (_loggedUser.User.LogsEnabled == false)
            {
                ShowDisabledOverlay = true;
            }
            else
            {
                ShowDisabledOverlay = false;
            }
        }
        #endregion
    }
}
