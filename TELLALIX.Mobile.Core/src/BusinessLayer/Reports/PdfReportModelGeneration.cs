/*
 * Assembles per-day PDF report models for the logged-in driver from stored log events, the log
 * header, DVIR, recap table and signature. For each date, DoCreateModel orders the day's events,
 * drops repeated and short status changes in FilterLogs, and expands the rest into a
 * minute-by-minute array of duty values through GetEventsByMinutes. The single-date CreateModel
 * logs any error and returns a near-empty model. The multi-date overload also attaches DVIR and
 * recap, and rethrows failures after logging them. Derived classes reach the time zone service and
 * logged user through protected fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
  public class PdfReportModelGeneration : IPdfReportModelGeneration
  {
    public PdfReportModelGeneration(
      IDriverLogEvents driverLogEvents,
      IDriverLogHeader driverLogHeader,
      IDvirService dvirDataBaseService,
      ITimeZoneService timeZoneService,
      ILoggedUser loggedUser,
      ISignature signature,
      IRecapTable recapTable)
    {
      _driverLogEvents = driverLogEvents;
      _driverLogHeader = driverLogHeader;
      _dvirDataBaseService = dvirDataBaseService;
      TimeZoneService = timeZoneService;
      LoggedUser = loggedUser;
      _signature = signature;
      _recapTable = recapTable;
    }

    public IEnumerable<PdfReportModel> CreateModel(IEnumerable<DateTime> dates)
    {
      var result = new List<PdfReportModel>();
      try
      {
        foreach (var day in dates)
        {
          var date = day.Date;
          var model = CreateModel(date);
          // DVIR and recap are attached only here; the single-date overload used by derived
          // classes leaves them unset.
          model.Dvir = GetDvir(date);
          model.Recap = GetRecap(date);
          result.Add(model);
        }
      }
      catch (Exception exception)
      {
        exception.Log();
        // Errors raised here, for example from GetDvir or GetRecap, abort the whole list, and
        // models built so far are discarded.
        throw;
      }

      return result;
    }

    private RecapTableOnly GetRecap(DateTime date)
    {
      return _recapTable.GetRecapTableData(date);
    }

    protected Dvir GetDvir(DateTime date)
    {
      var userId = LoggedUser.User.Id;
      var dvir = _dvirDataBaseService.Get(date, userId);

      return dvir;
    }


    protected PdfReportModel CreateModel(DateTime date)
    {
      try
      {
        return DoCreateModel(date);
      }
      catch (Exception exception)
      {
        exception.Log();
        return new PdfReportModel {PdfLog = new PdfLogModel(), Signature = new byte[] {}};
      }
    }

    private PdfReportModel DoCreateModel(DateTime date)
    {
      date = date.Date;
      var logs = _driverLogEvents.GetEvents(date).OrderBy(e => e.Date).Select(l => l).ToList();
      var filterdLogs = FilterLogs(logs);
      var now = TimeZoneService.GetLoggedUserNow();
      // Today's timeline ends at the current local time, for example at 14:30. Any earlier date
      // runs to the next midnight, at most 1440 minutes.
      var limitTime = date.Date == now.Date ? now : date.AddDays(1);
      var eventsByMinutes = GetEventsByMinutes(filterdLogs, limitTime);
      var pdfLogModel = new PdfLogModel
      {
        Date = date,
        Header = _driverLogHeader.GetLogHeader(date).ToEntity(),
        LogsForPdf = eventsByMinutes.ToArray(),
        Logs = filterdLogs
      };

      var signature = _signature.SignatureData.Picture;
      var user = LoggedUser.User;
      var driverName = $"{user.FirstName} {user.LastName}";
      var timeZone = TimeZoneService.GetTimeZoneOffset();

      var pdfReportModel = new PdfReportModel {PdfLog = pdfLogModel, DriverName = driverName, Signature = signature, TimeZone = timeZone};
      return pdfReportModel;
    }

    /// <summary>
    /// Keeps the first event, then skips any event whose status equals the last kept one. It also
    /// skips any event closer than the configured minimum minutes to the last kept event, compared
    /// with that event rather than the raw predecessor. Any exception yields an empty list.
    /// </summary>
    private static List<DriverStatuses> FilterLogs(IEnumerable<DriverStatuses> logs)
    {
      var result = new List<DriverStatuses>();
      try
      {
        logs = logs.OrderBy(l => l.Date).ToArray();
        DriverStatuses prevLog = null;
        foreach (var log in logs)
        {
          if (prevLog != null)
          {
            if (prevLog.DriverStatus == log.DriverStatus)
              continue;
            var diff = (log.Date - prevLog.Date).TotalMinutes;
            diff = Math.Round(diff);
            var durationInMinutes = Convert.ToInt32(diff);
            if (durationInMinutes < Utility.Configuration.Pdf.SkipLogsLesserThanMinutes)
              continue;
          }

          prevLog = log;
          result.Add(log);
        }
      }
      catch (Exception exception)
      {
        exception.Log();
        result.Clear();
      }
      return result;
    }


    /// <summary>
    /// Walks events from newest to oldest. Each event fills one entry per minute from its time up
    /// to limitTime, and limitTime then moves back to that event. Events at 06:00 OffDuty and 07:30
    /// Driving, with a limit of 08:00, give 30 Driving entries then 90 OffDuty entries before the
    /// reversal. Minutes before the first event are not filled.
    /// </summary>
    private static IEnumerable<int> GetEventsByMinutes(IEnumerable<DriverStatuses> logEvents, DateTime limitTime)
    {
      var result = new List<int>();
      logEvents = logEvents.OrderByDescending(e => e.Date);
      foreach (var logEvent in logEvents)
      {
        var minutes = Convert.ToInt32((limitTime - logEvent.Date).TotalMinutes);
        // Events later than the limit, such as ones after the current time today, are skipped
        // without moving the limit.
        if (minutes < 0)
          continue;

        limitTime = logEvent.Date;
        var driverStatus = (DriverStatus) logEvent.DriverStatus;
        // Statuses other than the four handled below are written as -1.
        var dutyStatus = -1;
        switch (driverStatus)
        {
          case DriverStatus.OffDuty:
            dutyStatus = Utility.Configuration.Pdf.ValueOffDuty;
            break;
          case DriverStatus.Sleeper:
            dutyStatus = Utility.Configuration.Pdf.ValueSleeper;
            break;
          case DriverStatus.Driving:
            dutyStatus = Utility.Configuration.Pdf.ValueDriving;
            break;
          case DriverStatus.OnDuty:
            dutyStatus = Utility.Configuration.Pdf.ValueOnDuty;
            break;
        }
        
        var eventsByMinutes = new int[minutes];
        for (var i = 0; i < minutes; i++)
          eventsByMinutes[i] = dutyStatus;
        result.AddRange(eventsByMinutes);
      }

      // The list was built newest first, so reversing it puts the minutes in time order.
      result.Reverse();
      return result.ToArray();
    }
    #region fields

    protected readonly ITimeZoneService TimeZoneService;
    protected readonly ILoggedUser LoggedUser;
    private readonly IDvirService _dvirDataBaseService;
    private readonly IDriverLogEvents _driverLogEvents;
    private readonly IDriverLogHeader _driverLogHeader;
    private readonly ISignature _signature;
    private readonly IRecapTable _recapTable;

    #endregion
  }
}
