// Stand-in for the platform PDF writer (IPdfGenerator): a page per day with the log header, the duty-status
// graph, the status changes, the vehicle inspection and whether the log is signed, written as a plain PDF.
namespace Stubs.Platform
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TELLALIX.Mobile.Core.BusinessLayer.Reports;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.ServiceLayer;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class PdfGenerator : IPdfGenerator
    {
        private const float RowHeight = 14;
        private const float GraphLeft = PdfDocument.Margin + 40;
        private const float MinuteWidth = 1f / 3;
        private static readonly string[] Rows = { "Off", "SB", "D", "On" };

        public byte[] CreateTestPdf()
        {
            var document = new PdfDocument();
            document.Line("Test page", 14);
            document.Line($"Printed {DateTime.Now:g}");
            return document.ToBytes();
        }

        public Result<byte[]> PrintPdf(IEnumerable<PdfReportModel> models)
        {
            try
            {
                var document = new PdfDocument();
                foreach (var model in models)
                {
                    Print(document, model);
                    document.EndPage();
                }
                return Result<byte[]>.Ok(document.ToBytes());
            }
            catch (Exception ex)
            {
                return Result<byte[]>.Fail(ex.Message);
            }
        }

        private static void Print(PdfDocument document, PdfReportModel model)
        {
            var log = model.PdfLog;
            var header = log.Header;
            document.Line($"Driver's daily log {log.Date:MM/dd/yyyy}", 14);
            document.Line($"Driver: {model.DriverName}   Id: {model.DriverDisplayId}   Time zone: UTC{model.TimeZone:+0;-0;+0}");
            if (header != null)
            {
                document.Line($"Co-driver: {header.CoDriver}   Vehicle: {header.VehicleNumber}   Trailer: {header.TrailerNumber}");
                document.Line($"Carrier: {header.CarrierName}   Main office: {header.CarrierHQAddress}");
                document.Line($"Odometer: {header.OdemeterStart} - {header.OdometerEnd}   Driver miles: {header.DriverMiles}   Team miles: {header.TeamMiles}");
                document.Line($"Shipping no.: {header.ShippingNumber}   Notes: {header.Notes}");
            }
            var logs = (log.Logs ?? Enumerable.Empty<DriverStatuses>()).OrderBy(x => x.Date).ToList();
            var firstMinute = logs.Any() ? (int)(logs[0].Date - log.Date).TotalMinutes : 0;
            DrawGraph(document, log.LogsForPdf ?? new int[0], firstMinute);
            foreach (var status in logs)
            {
                document.Line($"{status.Start}  {status.DriverStatusString}  {status.DurationString}  {status.Location}  {status.Note}");
            }
            var dvir = model.Dvir;
            if (dvir != null)
            {
                document.Line($"Inspection: vehicle {dvir.VehicleNumber} defects {dvir.VehicleDefects}; trailer {dvir.TrailerNumber} defects {dvir.TrailerDefects}");
                document.Line($"Remarks: {dvir.Remarks}   {dvir.City}, {dvir.State}");
            }
            document.Line(header != null && header.IsSigned ? "Signed by the driver" : "Not signed");
        }

        /// <summary>The 24-hour grid with a row per duty status (minutes[i] is the row at minute firstMinute + i).</summary>
        private static void DrawGraph(PdfDocument document, int[] minutes, int firstMinute)
        {
            var bottom = document.Reserve(Rows.Length * RowHeight + 10) + 5;
            var top = bottom + Rows.Length * RowHeight;
            document.Draw(PdfDocument.F("0.3 w {0} {1} {2} {3} re S\n", GraphLeft, bottom, 1440 * MinuteWidth, top - bottom));
            for (var hour = 1; hour < 24; hour++)
            {
                var x = GraphLeft + hour * 60 * MinuteWidth;
                document.Draw(PdfDocument.F("{0} {1} m {0} {2} l S\n", x, bottom, top));
            }
            for (var row = 0; row < Rows.Length; row++)
            {
                var y = top - (row + 1) * RowHeight;
                document.Draw(PdfDocument.F("{0} {1} m {2} {1} l S BT /F1 8 Tf {3} {4} Td ({5}) Tj ET\n",
                    GraphLeft, y, GraphLeft + 1440 * MinuteWidth, PdfDocument.Margin, y + 4, Rows[row]));
            }
            document.Draw("1.5 w ");
            var previous = -1;
            for (var i = 0; i <= minutes.Length; i++)
            {
                var minute = firstMinute + i;
                var row = i < minutes.Length && minute >= 0 && minute < 1440 ? minutes[i] : -1;
                if (row == previous)
                {
                    continue;
                }
                var x = GraphLeft + Math.Clamp(minute, 0, 1440) * MinuteWidth;
                if (previous >= 0)
                {
                    document.Draw(PdfDocument.F("{0} {1} l ", x, RowY(top, previous)));
                }
                document.Draw(row < 0 ? "S\n" : PdfDocument.F(previous >= 0 ? "{0} {1} l " : "{0} {1} m ", x, RowY(top, row)));
                previous = row;
            }
            document.Draw("0.3 w\n");
        }

        private static float RowY(float top, int row)
        {
            return top - (row + 0.5f) * RowHeight;
        }
    }
}
