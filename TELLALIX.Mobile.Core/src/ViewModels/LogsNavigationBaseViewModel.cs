/*
 * Provides day-by-day navigation for log screens. Every navigation command ends in MoveToDay,
 * which hides both arrows, runs the DoBeforeMoveToAnotherDay hook, sets LogDate and pushes a
 * UTC-midnight date to the optional recap and on-screen error view models. It then recomputes
 * arrow visibility and audit-error flags. Moving back past the cache limit needs internet;
 * otherwise an alert offers jumping to today or staying put. Audit error service events refresh
 * the error flags for the LogDate shown at that moment.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public abstract class LogsNavigationBaseViewModel : LogBaseViewModel
  {
		/// <summary>
		/// Step size in days for the next and previous moves.
		/// </summary>
		private const int MoveDaysSeed = 1;
		protected readonly ILoggedUser LoggedUser;
		protected readonly IToolService ToolService;
		private readonly ICommand _moveToTodayCommand;
		private readonly ICommand _moveToCurrentDayCommand;
		private readonly ICommand _moveToDayCommand;
		private readonly ICommand _moveToNextDayCommand;
		private readonly ICommand _moveToPrevDayCommand;
		private readonly ICommand _resetButtonsStateCommand;
		private bool _nextVisible = true;
		private bool _prevVisible = true;
		private bool _showEarlierDateError;
		private bool _showLaterDateError;
		private readonly ILogAuditErrorService _logAuditErrorService;

		protected LogsNavigationBaseViewModel(ITimeZoneService timeZoneService, ILoggedUser loggedUser, IToolService toolService, ILogAuditErrorService logAuditErrorService)
			:  base(timeZoneService)
		{
			LoggedUser = loggedUser;
			ToolService = toolService;
			_moveToTodayCommand = new MvxCommand(DoMoveToTodayCommand);
			_moveToCurrentDayCommand = new MvxCommand(DoMoveToCurrentDayCommand);
      _moveToDayCommand = new MvxCommand<DateTime>(DoMoveToDayCommand, CanExecuteMoveToDayCommand);
			_moveToNextDayCommand = new MvxCommand(DoMoveToNextDayCommand);
			_moveToPrevDayCommand = new MvxCommand(DoMoveToPrevDayCommand);
			_resetButtonsStateCommand = new MvxCommand(DoResetButtonsStateCommand);
			_logAuditErrorService = logAuditErrorService;
			// Keeps the earlier/later error flags in line with LogDate whenever the audit service
			// reports a change.
			_logAuditErrorService.HasErrorsUpdated += LogAuditErrorsUpdated;
		}

		public ICommand MoveToTodayCommand
		{
			get { return _moveToTodayCommand; }
		}

		public ICommand MoveToCurrentDayCommand
		{
			get { return _moveToCurrentDayCommand; }
		}

		public ICommand MoveToDayCommand
		{
			get { return _moveToDayCommand; }
		}

		public ICommand MoveToNextDayCommand
		{
			get { return _moveToNextDayCommand; }
		}

		public ICommand MoveToPrevDayCommand
		{
			get { return _moveToPrevDayCommand; }
		}

		public ICommand ResetButtonsStateCommand
		{
			get { return _resetButtonsStateCommand; }
		}

		public RecapViewModel RecapViewModel { get; set; }

		public OnScreenErrorViewModel OnScreenErrorViewModel { get; set; }

		private void LogAuditErrorsUpdated(object sender, EventArgs e)
		{
			ShowEarlierDateError = _logAuditErrorService.EarlierDateHasErrors(LogDate);
			ShowLaterDateError = _logAuditErrorService.LaterDateHasErrors(LogDate);
		}

		public bool ShowEarlierDateError
		{
			// The earlier-date error is only reported while the previous arrow is visible, so the
			// PrevVisible setter also raises change for this property.
			get { return _showEarlierDateError && PrevVisible; }
			set
			{
				_showEarlierDateError = value;
				RaisePropertyChanged(() => ShowEarlierDateError);
			}
		}

		public bool ShowLaterDateError
		{
			get { return _showLaterDateError && NextVisible; }
			set
			{
				_showLaterDateError = value;
				RaisePropertyChanged(() => ShowLaterDateError);
			}
		}

		public bool NextVisible
		{
			get { return _nextVisible; }
			protected set
			{
				_nextVisible = value;
				RaisePropertyChanged(() => NextVisible);
				// ShowLaterDateError's getter reads NextVisible, so bound views must re-read it
				// here too.
				RaisePropertyChanged(() => ShowLaterDateError);
			}
		}

		public bool PrevVisible
		{
			get { return _prevVisible; }
			protected set
			{
				_prevVisible = value;
				RaisePropertyChanged(() => PrevVisible);
				RaisePropertyChanged(() => ShowEarlierDateError);
			}
		}

		protected void DoMoveToTodayCommand()
		{
			try
			{
				// Runs on the thread pool. The outer catch only covers scheduling the task;
				// exceptions from MoveToDay, which it rethrows, are caught and logged inside the
				// task.
				Task.Factory.StartNew(() =>
				{
					try
					{
						var dateTime = TimeZoneService.GetLoggedUserNow();
						MoveToDay(dateTime);
					}
					catch (Exception ex)
					{
						ex.LogWithContext("Error in DoMoveToTodayCommand");
					}
				});
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected void DoMoveToCurrentDayCommand()
		{
			try
			{
				Task.Factory.StartNew(() =>
				{
					try
					{
						// Re-applies the date already shown, which refreshes the child view models
						// and the button state without changing the day.
						MoveToDay(LogDateField);
					}
					catch (Exception ex)
					{
						ex.LogWithContext("Error in DoMoveToCurrentDayCommand");
					}
				});
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected async void DoMoveToNextDayCommand()
		{
			try
			{
				await DialogServiceExtensions.ShowPreloaderAsync(() =>
				{
					var userDate = GetUserDate();
					var nextDate = LogDateField.AddDays(MoveDaysSeed);
					// Navigation never passes the user's own date. If the log already shows the
					// user's today, nextDate is later than userDate, so the same day is reloaded
					// instead of advancing.
					var newDate = nextDate.Date > userDate ? LogDateField : nextDate;
					MoveToDay(newDate);
				});				
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected async void DoMoveToPrevDayCommand()
		{
			try
			{
				// Checked before the preloader is shown, so an offline user gets the alert instead
				// of a spinner and a move.
				var canMoveToPrevDay = CanMoveToPrevDay();

				if (!canMoveToPrevDay)
				{
					DisplayWarningMessage();
					return;
				}

				await DialogServiceExtensions.ShowPreloaderAsync(() =>
				{
					var prevDate = LogDateField.AddDays(-MoveDaysSeed);
					MoveToDay(prevDate);
				});
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected bool CanMoveToPrevDay()
		{
			var prevDate = LogDateField.AddDays(-MoveDaysSeed);
			// Uses the same rule as MoveToDayCommand's CanExecute, applied to the day before the
			// one shown.
			var canMoveToPrevDay = CanExecuteMoveToDayCommand(prevDate);
			return canMoveToPrevDay;
		}

		protected async void DoMoveToDayCommand(DateTime date)
		{
			try
			{
				await DialogServiceExtensions.ShowPreloaderAsync(() =>
				{
					MoveToDay(date);
				});
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Callers wrap this in a preloader or a background task; it rethrows so that wrapper can
		/// log the failure as well.
		/// </summary>
		private void MoveToDay(DateTime date)
		{
			try
			{
				BeforeMoveToAnotherDay(date);

				LogDate = date.Date;
				// Builds midnight UTC from the calendar parts, dropping the time and Kind of the
				// input; for example, 10:30 local time on some day becomes 00:00 UTC of that same
				// day.
				var dateTime = new DateTime(date.Year, date.Month, date.Day, 00, 00, 00, DateTimeKind.Utc);

				// The child refreshes run in the background without being awaited, so the button
				// reset below can finish before the recap or error data arrive.
				Task.Factory.StartNew(() =>
				{
					if (RecapViewModel != null)
					{
						RecapViewModel.Date = dateTime;
						RecapViewModel.GetRecapDataCommand.Execute(null);
					}

					if (OnScreenErrorViewModel != null)
					{
						OnScreenErrorViewModel.Date = dateTime;
						OnScreenErrorViewModel.CheckForErrors(dateTime).Forget();
					}
				});

				DoResetButtonsStateCommand();
			}
			catch (Exception ex)
			{
				ex.Log();
				throw;
			}
		}

		private void BeforeMoveToAnotherDay(DateTime date)
		{
			// Both arrows stay hidden while the move is in progress; their setters also re-raise
			// the dependent error flags.
			PrevVisible = false;
			NextVisible = false;
			DoBeforeMoveToAnotherDay(date);
		}

		protected virtual void DoBeforeMoveToAnotherDay(DateTime date)
		{
		}

		private void DoResetButtonsStateCommand()
		{
			try
			{
				ShowEarlierDateError = _logAuditErrorService.EarlierDateHasErrors(LogDate);
				ShowLaterDateError = _logAuditErrorService.LaterDateHasErrors(LogDate);
				var userDate = GetUserDate();
				// Next is shown only while LogDate is before the user's date. Prev is always
				// re-enabled here, and the offline limit is checked later when it is tapped.
				NextVisible = LogDate.Date < userDate;
				PrevVisible = true;
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected virtual bool CanExecuteMoveToDayCommand(DateTime date)
		{
			var cacheLimitDate = TimeZoneService.GetCacheLimitDate();
      var internetAvailable = ToolService.IsInternetAvailable();
      // Online, any date passes. Offline, the date must be strictly after the cache limit, so a
      // date equal to the limit is refused.
      return internetAvailable || date > cacheLimitDate;
		}

		protected void DisplayWarningMessage()
	  {
      // The two buttons map to OnGoToCurrentDayClick and OnStayHereClick.
      DialogServiceExtensions.ShowAlert("We can't display data earlier than 14 + 1 day from current day without internet connection",
                     "No internet connection", "Go to current day", "Stay here", OnGoToCurrentDayClick, OnStayHereClick, false);
    }

	  /// <summary>
	  /// Starts the background move to today and returns true from the alert callback.
	  /// </summary>
	  private bool OnGoToCurrentDayClick()
	  {
	    DoMoveToTodayCommand();
	    return true;
	  }

	  /// <summary>
	  /// Overridable hook for the go-to-today choice; the default moves to today.
	  /// </summary>
	  protected virtual void DoOnGoToCurrentDayClick()
	  {
	    DoMoveToTodayCommand();
	  }

	  private bool OnStayHereClick()
	  {
      // Delegates to the overridable hook; the default re-evaluates the arrow and error state for
      // the day still shown.
      DoOnStayHereClick();
	    return true;
	  }

	  protected virtual void DoOnStayHereClick()
	  {
	    DoResetButtonsStateCommand();
	  }
  }
}
