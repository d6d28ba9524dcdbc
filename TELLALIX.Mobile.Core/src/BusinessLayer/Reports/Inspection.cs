/*
 * Builds per-day inspection data for the logged-in driver by reusing the base class's report model
 * and flattening its log header into display fields. GetInspectionData walks the given dates,
 * truncates each to midnight, and calls GetInspectionDataForDate for it. A failure on one day is
 * logged and replaced by a placeholder, so the other days are still returned. Header-derived
 * fields fall back to the _notSet, _none or empty values when the log or its header is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
  public class Inspection : PdfReportModelGeneration, IInspection
  {
    public Inspection(
      IDriverLogEvents driverLogEvents,
      IDriverLogHeader driverLogHeader,
      IDvirService dvirDataBaseService,
      ITimeZoneService timeZoneService,
      ILoggedUser loggedUser,
      ISignature signature,
      IRecapTable recapTable)
      : base(driverLogEvents, driverLogHeader, dvirDataBaseService, timeZoneService, loggedUser, signature,
        recapTable)
    {
    }

    public IEnumerable<InspectionData> GetInspectionData(IEnumerable<DateTime> dates)
    {
      var result = new List<InspectionData>();
      foreach (var day in dates)
      {
        var date = day.Date;
        InspectionData data;
        try
        {
          data = GetInspectionDataForDate(date);
        }
        catch (Exception exception)
        {
          exception.Log();
          // The placeholder carries only the date and an empty signature, keeping one entry per
          // requested date.
          data = new InspectionData {Date = date, Signature = new byte[] {}};
        }
        result.Add(data);
      }
      return result;
    }


    private InspectionData GetInspectionDataForDate(DateTime date)
    {
      var reportModel = CreateModel(date);
      var log = reportModel.PdfLog;

      var header = log?.Header;
      var driverName = reportModel.DriverName;
      var company = header == null ? _notSet : header.CarrierName;
      var driverId = header == null ? string.Empty : header.FleetDriverId;
      // Miles are the odometer difference, so a start of 1050 and an end of 1200 gives "150".
      var driverMiles = header == null ? _notSet : (header.OdometerEnd - header.OdemeterStart).ToString();
      var trailerId = header == null ? _notSet : header.TrailerNumber;
      var unit = new StringBuilder();
      if (header != null)
      {
        unit.Append(header.VehicleNumber ?? string.Empty);
        if (!string.IsNullOrEmpty(header.TrailerNumber))
        {
          // Vehicle and trailer are joined with a slash, so "T12" and "TR5" give "T12/TR5", while
          // an empty vehicle number gives just "TR5".
          var trailerInfo = unit.Length == 0 ? header.TrailerNumber : $"/{header.TrailerNumber}";
          unit.Append(trailerInfo);
        }
      }
      var vehicleNumber = unit.Length == 0 ? _notSet : unit.ToString();
      var coDriver = header == null ? _none : header.CoDriver;
      var mainAddress = header == null ? _notSet : header.CarrierHQAddress;
      var shippingDocument = header == null ? _notSet : header.ShippingNumber;
      // The stored signature picture is included only when the header is marked signed, so an
      // unsigned day shows no signature.
      var signature = header != null && header.IsSigned ? reportModel.Signature : new byte[] {};
      var teamMiles = header == null ? string.Empty : header.TeamMiles.ToString();
      var driverStatuses = log == null ? new List<DriverStatuses>(0) : log.Logs;
      var userTimezone = LoggedUser.User.TimeZoneId;
      
      var inspectionData = new InspectionData
      {
        Date = date,
        DriverStatuses = driverStatuses,
        Company = company,
        DriverMiles = driverMiles,
        TeamMiles = teamMiles,
        VehicleNumber = vehicleNumber,
        DriverId = driverId,
        CoDriverName = coDriver,
        MainAddress = mainAddress,
        ShippingDocument = shippingDocument,
        TrailerNumber = trailerId,
        DriverName = driverName,
        Signature = signature,
        UserTimezone = userTimezone
      };

      return inspectionData;
    }

    private readonly string _notSet = string.Empty;
    private readonly string _none = string.Empty;
  }
}
