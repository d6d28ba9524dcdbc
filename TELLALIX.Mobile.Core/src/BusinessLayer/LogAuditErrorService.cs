/*
 * Scans the logged-in driver's logs for errors over the 14 days ending today in the user's time
 * zone, caching a per-date result and an overall flag that listeners learn about through
 * HasErrorsUpdated. Each day is checked by a fresh OnScreenErrorViewModel. The earlier- and
 * later-date queries read only the cached results, so they reflect the last finished or running
 * scan.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels;
using TELLALIX.Mobile.Core.Utility;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
	public class LogAuditErrorService : ILogAuditErrorService
	{
		/// <summary>
		/// Filled by CheckForErrorsAsync with one entry per date checked without error; a day whose
		/// check threw has no entry and counts as error-free in the queries.
		/// </summary>
		private readonly Dictionary<DateTime, bool> _dateHasErrors;
		private readonly IRecapTable _recapTable;
		private readonly ITimeZoneService _timeZoneService;
		private readonly IDriverLogHeader _driverLogHeader;
		private readonly ILoggedUser _loggedUser;

		public LogAuditErrorService(IRecapTable recapTable, ITimeZoneService timeZoneService, IDriverLogHeader driverLogHeader, ILoggedUser loggedUser)
		{
			_recapTable = recapTable;
			_timeZoneService = timeZoneService;
			_driverLogHeader = driverLogHeader;
			_dateHasErrors = new Dictionary<DateTime, bool>();
            _loggedUser = loggedUser;
		}

		public event EventHandler HasErrorsUpdated;

		public Task CheckForErrorsAsync()
		{
			// StartNew with an async lambda yields a task of a task; Unwrap makes the returned
			// task finish when the whole scan finishes rather than at the lambda's first await.
			return Task.Factory.StartNew(async () =>
			{
				try
				{
					var currentDate = _timeZoneService.GetLoggedUserNow().Date;
					_dateHasErrors.Clear();
					// Logs disabled for the user, or error checking turned off in config, ends the
					// scan with no errors and a single notification.
					if ((_loggedUser.User.LogsEnabled.HasValue && !_loggedUser.User.LogsEnabled.Value) || !UserConfig.EnableLogErrors)
					{
						HasErrorsInLast14Days = false;
						HasErrorsUpdated?.Invoke(this, EventArgs.Empty);
						return;
					}
					bool hasAnyErrors = false;
					// Day 0 is today and day 13 the oldest; the event fires after each day that
					// checked without error, so listeners can update as the scan proceeds.
					for (int dayCount = 0; dayCount < 14; dayCount++)
					{
						try
						{
							var date = currentDate.AddDays(-dayCount);

							var resultViewModel = new OnScreenErrorViewModel(_recapTable, _timeZoneService, _driverLogHeader, _loggedUser);
							await resultViewModel.CheckForErrors(date);

							_dateHasErrors[date] = resultViewModel.HasErrors;
							if (resultViewModel.HasErrors)
							{
								hasAnyErrors = true;
								// The overall flag only turns true inside the loop; it is cleared
								// at the end only when no day had errors.
								HasErrorsInLast14Days = true;
							}
							HasErrorsUpdated?.Invoke(this, EventArgs.Empty);
						}
						catch (Exception ex)
						{
							ex.Log();
						}
					}
					if (!hasAnyErrors)
					{
						HasErrorsInLast14Days = false;
						HasErrorsUpdated?.Invoke(this, EventArgs.Empty);
					}
				}
				catch (Exception ex)
				{
					ex.Log();
				}
			}).Unwrap();
		}

		public bool HasErrorsInLast14Days { get; set; }

		public bool EarlierDateHasErrors(DateTime date)
		{
			if (date == default (DateTime))
			{
				return false;
			}

			date = date.Date;

			// Looks back 1 to 13 days; for a date 5 days ago that covers 6 to 18 days ago, of
			// which only dates up to 13 days ago can be cached.
			for (var i = 1; i < 14; i++)
			{
				var earlierDate = date.AddDays(-i);

				if (_dateHasErrors.ContainsKey(earlierDate) && _dateHasErrors[earlierDate])
				{
					return true;
				}
			}

			return false;
		}

		public bool LaterDateHasErrors(DateTime date)
		{
			var currentDate = _timeZoneService.GetLoggedUserNow().Date;
			var laterDate = date.Date.AddDays(1);

			// Walks every day after the given one up to today, skipping uncached dates; a date of
			// today or later returns false at once.
			while (laterDate <= currentDate)
			{
				if (!_dateHasErrors.ContainsKey(laterDate))
				{
					laterDate = laterDate.Date.AddDays(1);
					continue;
				}

				if (_dateHasErrors[laterDate])
				{
					return true;
				}

				laterDate = laterDate.Date.AddDays(1);
			}

			return false;
		}
	}
}
