/*
 * Tests the driver vehicle inspection report (DVIR) and the inspection report built on the log.
 * One test saves a DVIR, finds it on the server, syncs the stored row, reopens it after the device
 * moves, reads an older report through the data layer and passes the day between the log and the
 * DVIR under de-DE. A shared helper saves a DVIR, fills the log header and opens the inspection
 * start screen for two days back. The tests then check the report on screen and the PDF.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.DataLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class G_DvirTests
    {
        /// <summary>
        /// The date in the logged user's time zone, the same day the app files the report under.
        /// </summary>
        private static DateTime Today => Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date;

        [Fact]
        public void Dvir_IsSavedToTheServerAndShownAgainForEditing()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            main.ShowDvir();
            var dvir = app.Screen<DvirViewModel>();
            // The form starts with the city of the device's position.
            Assert.Equal("Tampa", dvir.City);
            dvir.VehicleNumber = "TRUCK-7";
            dvir.TrailerNumber = "TR-9";
            dvir.VehicleDefects = "Left mirror";
            dvir.SaveCommand.Execute(null);
            app.Screen<LogViewModel>();

            var user = Mvx.Resolve<ILoggedUser>().User;
            // Reads the report back from the server by driver, day and token.
            var saved = Mvx.Resolve<IDvirService>().GetDvir(user.Id, Today, user.Token);
            Assert.Equal(new[] { "TRUCK-7", "TR-9", "Left mirror" }, new[] { saved.VehicleNumber, saved.TrailerNumber, saved.VehicleDefects });
            Assert.True(Mvx.Resolve<IDvirSyncService>().PerformLightSync()); // the next login's sync sends the row that AddDVIR stored
            Assert.Equal("FL", Mvx.Resolve<IDvirContract>().Index().Single().State);
            var row = Mvx.Resolve<IDvirDataAccess>().SelectAll().Single();
            Assert.Equal("FL", row.State);
            // After the sync the local row is marked as no longer needing to be sent.
            Assert.False(row.NeedSync);

            app.Presenter.Execute("move 33.749 -84.388"); // Atlanta: the report keeps where it was made
            main.ShowDvir();
            var again = app.Screen<DvirViewModel>();
            Assert.Equal("Left mirror", again.VehicleDefects);
            Assert.False(again.NoDefects);
            // Reopening after the move still shows the saved defects with the Tampa city and
            // state.
            Assert.Equal(("Tampa", "FL"), (again.City, again.State));

            // Dated twenty days back with the placeholder id -1.
            var older = new VehicleInspection { Id = -1, Date = Today.AddDays(-20), DriverId = user.Id, VehicleNumber = "TRUCK-7", City = "Dayton", State = "OH" };
            Mvx.Resolve<IDvirDataLayer>().Save(older, user); // past the local cache: read from the server
            Assert.Equal("Dayton", Mvx.Resolve<IDvirDataLayer>().Read(older.Date, user).City);

            F_TripTests.InGerman(() =>
            {
                main.ShowLogs();
                app.Screen<LogViewModel>().ShowDvirCommand.Execute(null); // the log hands the day over as MM/dd/yyyy
                var dvir = app.Screen<DvirViewModel>();
                // The day survives the handover to the DVIR even though the culture writes dates
                // with dots.
                Assert.Equal(Today, dvir.LogDate.Date);
                dvir.SaveCommand.Execute(null); // and the DVIR hands it back to the log
                Assert.Equal(Today, app.Screen<LogViewModel>().LogDate);
            });
        }

        private static InspectionStartViewModel Inspection(AppHarness app, InspectionMode mode)
        {
            // Starts from a fresh sign-up, so the only DVIR is the one saved here.
            app.SignUp().ShowDvir();
            var dvir = app.Screen<DvirViewModel>();
            dvir.VehicleNumber = "TRUCK-7";
            dvir.VehicleDefects = "Left mirror";
            dvir.SaveCommand.Execute(null);
            // The log header is filled through the signing tests' helper before the inspection can
            // be opened.
            D_SigningTests.FillHeader(app, app.Screen<LogViewModel>()).GoToInspectionCommand.Execute(null);
            var start = app.Screen<InspectionStartViewModel>();
            start.InspectMode = mode;
            // Two days back means three days in all, today and the two before it.
            start.InspectDayCount = 2;
            start.ShowInspectionReportCommand.Execute(null);
            return start;
        }

        [Fact]
        public void InspectionOnScreen_ShowsEachDayAndNeedsALoginToLeave()
        {
            var app = new AppHarness();
            Inspection(app, InspectionMode.Screen);
            var report = app.Screen<InspectionReportViewModel>();
            report.GenerateReportCommand.Execute(null);
            AppHarness.Until(() => report.InspectionDataForTheDay != null);
            Assert.Equal(Today, report.InspectionDataForTheDay.Date);
            Assert.Equal("TRUCK-7", report.InspectionDataForTheDay.VehicleNumber);
            report.MoveToPrevDayCommand.Execute(null);
            report.MoveToPrevDayCommand.Execute(null);
            // Two steps back reach the oldest day of the two chosen, so the previous button is
            // hidden.
            Assert.Equal(Today.AddDays(-2), report.InspectionDataForTheDay.Date);
            Assert.False(report.IsPrevButtonVisible);

            report.DoneCommand.Execute(null);
            // Leaving the inspection leads to the login screen with the driver's email already
            // filled in.
            Assert.Equal(app.Email, app.Screen<AuthenticationViewModel>().Login);
        }

        [Fact]
        public void InspectionPdf_HasAPagePerDayAndTheDaysDvir()
        {
            var app = new AppHarness();
            Inspection(app, InspectionMode.Pdf);
            app.Screen<InspectionReportPdfViewModel>().GenerateReportCommand.Execute(null);
            var file = app.Screen<OpenPdfViewModel>().FileName;
            // Latin-1 maps each byte to one character, so the PDF's text can be searched as a
            // string.
            var pdf = File.ReadAllText(file, Encoding.Latin1);
            Assert.Equal("InspectionLog.pdf", Path.GetFileName(file));
            // One page per day: today and the two days before, each dated MM/dd/yyyy.
            foreach (var day in new[] { 0, 1, 2 })
                Assert.Contains("Driver's daily log " + Today.AddDays(-day).ToString("MM/dd/yyyy"), pdf);
            Assert.Contains("Inspection: vehicle TRUCK-7 defects Left mirror", pdf);
        }
    }
}
