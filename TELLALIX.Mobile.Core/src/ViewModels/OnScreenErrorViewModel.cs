/*
 * Works out the hours-of-service warnings for one log day. CheckForErrors runs on a background
 * task. It loads the recap table and the first driving shift whose events touch that day, then
 * fills one message each for driving, shift, cycle and break, plus a signing flag. A message is
 * set only when its moment, converted to home time, falls on the checked day. Each Has* value is
 * derived from its message, and each setter raises the matching Has* and HasErrors so a bound view
 * refreshes. ErrorTappedCommand reuses the shift and recap stored by the last check to open the
 * day of the first error.
 */
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class OnScreenErrorViewModel : BaseViewModel
    {
        private readonly ICommand _errorTappedCommand;
        private readonly IRecapTable _recapTable;
        private string _drivingErrorString;
        private string _onDutyErrorString;
        private string _cycleErrorString;
        private RecapTableOnly _recapTableOnly;
        private string _breakErrorString;
        private bool _hasSigningError;
        private readonly ITimeZoneService _timeZoneService;
        private readonly IDriverLogHeader _driverLogHeader;
        private readonly ILoggedUser _loggedUser;
        private BusinessLayer.DriverShift _shift;

        public OnScreenErrorViewModel(IRecapTable recapTable, ITimeZoneService timeZoneService, IDriverLogHeader driverLogHeader, ILoggedUser loggedUser)
            : base()
        {
            _errorTappedCommand = new MvxCommand(DoErrorTappedCommand);
            _recapTable = recapTable;
            _timeZoneService = timeZoneService;
            _driverLogHeader = driverLogHeader;
            _loggedUser = loggedUser;
        }

        /// <summary>
        /// The returned task carries the check. The outer try only covers starting that task, so
        /// exceptions raised inside it end up on the task, except the signing ones, which are
        /// caught below.
        /// </summary>
        public Task CheckForErrors(DateTime forDay)
        {
            try
            {
                return Task.Factory.StartNew(() =>
                {
                    // Clears every message first, so an early return never leaves warnings from a
                    // previously checked day.
                    DrivingErrorString = OnDutyErrorString = CycleErrorString = BreakErrorString = "";
                    HasSigningError = false;

                    // dont check for errors before registration date
                    if (forDay < _loggedUser.User.RegistrationDate.Date || !UserConfig.EnableLogErrors)
                    {
                        return;
                    }

                    _recapTableOnly = _recapTable.GetRecapTableData(forDay);
                    // Picks the first shift that has an event starting on the day, ending on it,
                    // or spanning it. For example, an event from the 1st 22:00 to the 3rd 02:00
                    // matches a check of the 2nd through the spanning clause.
                    _shift = _recapTable.GetShiftsWithTimeStatistics(forDay, (int)LogState.Driving).FirstOrDefault(
                    x => x.LogEvents.Any(e =>
                        e.Date.Date == forDay.Date ||
                        e.Ended.Date == forDay.Date ||
                        e.Date.Date < forDay.Date && e.Ended.Date > forDay.Date));

                    // Without a shift, the cycle and break checks are skipped too, and the signing
                    // flag stays false.
                    if (_shift == null)
                    {
                        return;
                    }

                    // A negative DrivingLeft means the limit was passed. The time shown is
                    // formatted "M/dd hh:mmtt", for example "3/07 02:30PM".
                    if (_shift.Stats.DrivingLeft.TotalMinutes < 0 && ErrorAboutToday(forDay, _shift.Stats.DrivingEndedUtc))
                    {
                        var timeResult = _shift.Stats.DrivingEndedUtc.Value.FromUtcToHome();

                        DrivingErrorString = string.Format("Over Driving Hours at {0}", timeResult.ToString("M/dd hh:mmtt"));
                    }
                    else
                    {
                        DrivingErrorString = "";
                    }

                    if (_shift.Stats.ShiftLeft.TotalMinutes < 0 && ErrorAboutToday(forDay, _shift.Stats.ShiftEndedUtc))
                    {
                        var timeResult = _shift.Stats.ShiftEndedUtc.Value.FromUtcToHome();

                        OnDutyErrorString = string.Format("Over Shift Hours at {0}", timeResult.ToString("M/dd hh:mmtt"));
                    }
                    else
                    {
                        OnDutyErrorString = "";
                    }

                    if (_recapTableOnly.RemainingCycleHours.TotalMinutes < 0 && ErrorAboutToday(forDay, _recapTableOnly.CycleEndedTimeUtc))
                    {
                        var timeResult = _recapTableOnly.CycleEndedTimeUtc.Value.FromUtcToHome();

                        CycleErrorString = string.Format("Over Cycle Hours at {0}", timeResult.ToString("M/dd hh:mmtt"));
                    }
                    else
                    {
                        CycleErrorString = "";
                    }

                    // Unlike the other three checks, any break time on the checked day counts;
                    // there is no remaining-time test.
                    if (_shift.Stats.BreakNeededAtUtc != null && ErrorAboutToday(forDay, _shift.Stats.BreakNeededAtUtc))
                    {
                        var timeResult = _shift.Stats.BreakNeededAtUtc.Value.FromUtcToHome();

                        BreakErrorString = string.Format("Break needed at {0}", timeResult.ToString("M/dd hh:mmtt"));
                    }
                    else
                    {
                        BreakErrorString = "";
                    }

                    // "Today" is taken in the logged user's time zone.
                    var now = _timeZoneService.GetLoggedUserNow();
                    var today = now.Date;

                    try
                    {
                        var foundLog = _driverLogHeader.GetLogHeader(forDay);
                        var hasEverSignedLog = _driverLogHeader.HasEverSignedLog();
                        // Flags an unsigned log only after the user has signed at least one log
                        // before, and never for today.
                        HasSigningError = forDay.Date >= _loggedUser.User.RegistrationDate.Date && hasEverSignedLog && forDay != today && !foundLog.IsSigned;
                    }
                    catch (Exception exception)
                    {
                        // A failure here is logged and leaves HasSigningError at the false set at
                        // the start.
                        exception.Log();
                    }
                });
            }
            catch (Exception exception)
            {
                exception.Log();
            }

            // Reached only when starting the check task threw; the caller then gets a task that
            // does nothing.
            return Task.Factory.StartNew(()=>
            {
            });

        }

        /// <summary>
        /// True only when endedUtc, converted to home time, lands on the same date as forDay. For
        /// example, 03:00 UTC on the 8th that converts to 22:00 on the 7th matches a check of the
        /// 7th. Null returns false.
        /// </summary>
        private bool ErrorAboutToday(DateTime forDay, DateTime? endedUtc)
        {
            if (endedUtc != null)
            {
                return forDay.Date == endedUtc.Value.FromUtcToHome().Date;
            }

            return false;
        }

        /// <summary>
        /// The day the screen is showing; the tap handler compares it to the error day to skip
        /// navigation.
        /// </summary>
        public DateTime Date { get; set; }

        public string DrivingErrorString
        {
            get { return _drivingErrorString; }
            set
            {
                _drivingErrorString = value;
                RaisePropertyChanged(() => DrivingErrorString);
                RaisePropertyChanged(() => HasDrivingError);
                RaisePropertyChanged(() => HasErrors);
            }
        }

        public string OnDutyErrorString
        {
            get { return _onDutyErrorString; }
            set
            {
                _onDutyErrorString = value;
                RaisePropertyChanged(() => OnDutyErrorString);
                RaisePropertyChanged(() => HasOnDutyError);
                RaisePropertyChanged(() => HasErrors);
            }
        }

        public string CycleErrorString
        {
            get { return _cycleErrorString; }
            set
            {
                _cycleErrorString = value;
                RaisePropertyChanged(() => CycleErrorString);
                RaisePropertyChanged(() => HasCycleError);
                RaisePropertyChanged(() => HasErrors);
            }
        }

        public string BreakErrorString
        {
            get { return _breakErrorString; }
            set
            {
                _breakErrorString = value;
                RaisePropertyChanged(() => BreakErrorString);
                RaisePropertyChanged(() => HasBreakError);
                RaisePropertyChanged(() => HasErrors);
            }
        }

        public string SigningErrorString
        {
            get { return "Please sign your log for this day."; }
        }

        public bool HasSigningError
        {
            get { return _hasSigningError; }
            set
            {
                _hasSigningError = value;
                RaisePropertyChanged(() => HasSigningError);
                RaisePropertyChanged(() => HasErrors);
            }
        }

        /// <summary>
        /// The Has* values read their message fields, so a message that is empty or only whitespace
        /// counts as no error.
        /// </summary>
        public bool HasDrivingError
        {
            get { return !string.IsNullOrWhiteSpace(_drivingErrorString); }
        }

        public bool HasOnDutyError
        {
            get { return !string.IsNullOrWhiteSpace(_onDutyErrorString); }
        }

        public bool HasCycleError
        {
            get { return !string.IsNullOrWhiteSpace(_cycleErrorString); }
        }

        public bool HasBreakError
        {
            get { return !string.IsNullOrWhiteSpace(_breakErrorString); }
        }

        public bool HasErrors
        {
            get { return HasDrivingError || HasOnDutyError || HasCycleError || HasBreakError || HasSigningError; }
        }

        public ICommand ErrorTappedCommand { get { return _errorTappedCommand; } }

        /// <summary>
        /// Checks errors in a fixed order, driving, on-duty, cycle and then break, and takes the
        /// first that has both a message and a time. A signing error alone leads nowhere. This
        /// relies on _shift and _recapTableOnly set by an earlier CheckForErrors.
        /// </summary>
        private void DoErrorTappedCommand()
        {
            DateTime? errorDay = null;
            if (HasDrivingError && _shift.Stats.DrivingEndedUtc != null)
            {
                errorDay = _shift.Stats.DrivingEndedUtc.Value.FromUtcToHome();
            }
            else if (HasOnDutyError && _shift.Stats.ShiftEndedUtc != null)
            {
                errorDay = _shift.Stats.ShiftEndedUtc.Value.FromUtcToHome();
            }
            else if (HasCycleError && _recapTableOnly.CycleEndedTimeUtc != null)
            {
                errorDay = _recapTableOnly.CycleEndedTimeUtc.Value.FromUtcToHome();
            }
            else if (HasBreakError && _shift.Stats.BreakNeededAtUtc != null)
            {
                errorDay = _shift.Stats.BreakNeededAtUtc.Value.FromUtcToHome();
            }

            if (errorDay == null) return;

            // if already viewing the error day, no need to navigate
            if (Date.Date == errorDay.Value.Date)
            {
                return;
            }

            // The error day is passed to LogViewModel as a string made with the current culture's
            // ToString.
            this.DoShowViewModel<LogViewModel>(new{ logDate = errorDay.Value.ToString()});
        }

    }

    
}
