/*
 * Integration tests of signing a day's log, saving a signature, making a log PDF and mailing a log
 * link. Logs signs up, opens the log at a day some days back and fills its header through
 * FillHeader. Sign presses sign on a log or sign screen and returns the sign screen shown next.
 * DrawSignature saves a signature on the signature screen, and ServerHeader reads a day's header
 * from the backend through the web contract. The tests check SignedLogData on the returned
 * screens, the local headers, the backend, the PDF files and the printed output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using DriverLogHeader = TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.DriverLogHeader;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class D_SigningTests
    {
        /// <summary>
        /// The date part of the user's current home time. The tests compare header dates and
        /// LogDate with it.
        /// </summary>
        private static DateTime Today => Mvx.Resolve<ITimeZoneService>().GetLoggedUserNow().Date;

        /// <summary>Fills the header of the shown log's day through the header screen; gives the log shown again.</summary>
        internal static LogViewModel FillHeader(AppHarness app, LogViewModel log)
        {
            // Only the vehicle is set. The PDF check later looks for it.
            log.ShowEditHeaderCommand.Execute(null);
            var edit = app.Screen<LogHeaderEditViewModel>();
            edit.Vehicle = "TRUCK-7";
            edit.SaveHeaderCommand.Execute(null);
            return app.Screen<LogViewModel>();
        }

        private static LogViewModel Logs(AppHarness app, int daysBack)
        {
            app.SignUp().ShowLogs();
            var log = app.Screen<LogViewModel>();
            var day = Today.AddDays(-daysBack);
            // MoveToDay runs only when the log is not already at that day; with 0 days back no
            // move is made. The wait below runs in both cases.
            if (day != log.LogDate)
                log.MoveToDayCommand.Execute(day);
            AppHarness.Until(() => log.LogDate == day);
            return FillHeader(app, log);
        }

        private static SignLogViewModel Sign(AppHarness app, LogViewModel log)
        {
            log.SignLogCommand.Execute(null);
            return Sign(app, app.Screen<SignLogViewModel>());
        }

        private static SignLogViewModel Sign(AppHarness app, SignLogViewModel before)
        {
            before.SignLogCommand.Execute(null);
            // Waits until the presenter shows something other than before, so the sign screen
            // returned is a new one and not the one just pressed.
            AppHarness.Until(() => app.Presenter.Current != before);
            return app.Screen<SignLogViewModel>();
        }

        private static void DrawSignature(AppHarness app, byte[] picture)
        {
            var signature = app.Screen<SignatureViewModel>();
            Assert.NotNull(signature.SignatureData); // the screen first shows the signature there is
            signature.SignaturePictureBytes = picture;
            // The drawn path is saved with the picture, and the login test reads both back.
            signature.DrawPath = "M0,0 L20,10";
            signature.SaveSignatureCommand.Execute(null);
            signature.CloseCommand.Execute(null);
        }

        private static DriverLogHeader ServerHeader(DateTime day)
        {
            var user = Mvx.Resolve<ILoggedUser>().User;
            // Reads straight from the backend through IDriverContract, without going through the
            // local tables.
            return Mvx.Resolve<IDriverContract>().GetLogHeaderByDate(new DriverLogHeader { DriverId = user.Id, Date = day, Token = user.Token });
        }

        [Fact]
        public void SignLog_AsksForASignature_SignsYesterdayOnceTheServerAgrees_AndTheServerRefusesToday()
        {
            var app = new AppHarness();
            var log = Logs(app, 1);
            var unsigned = Sign(app, log);
            // Without a signature, the sign screen reports the log as not confirmed, with
            // Signature 0.
            Assert.False(unsigned.SignedLogData.Confirmed);
            Assert.Equal(0, unsigned.SignedLogData.Signature);

            unsigned.ShowSignatureCommand.Execute(null);
            DrawSignature(app, new byte[] { 1, 2, 3 });
            var headers = Mvx.Resolve<ILogHeaderDataAccess>();
            Settings.Url = AppHarness.Backend + "/moved/api/v1"; // the server answers 404: a refusal that throws nothing
            var declined = Sign(app, app.Screen<SignLogViewModel>());
            // The right URL is restored before the next attempt.
            Settings.Url = AppHarness.Backend + "/api/v1";
            Assert.False(declined.SignedLogData.Confirmed);
            Assert.False(headers.SelectAll().Single(h => h.Date == Today.AddDays(-1)).IsSigned);
            // With the same signature and the server reachable, signing is now confirmed and
            // stored as signed.
            var signed = Sign(app, declined);
            Assert.True(signed.SignedLogData.Confirmed);
            Assert.True(headers.SelectAll().Single(h => h.Date == Today.AddDays(-1)).IsSigned);
            AppHarness.Until(() => ServerHeader(Today.AddDays(-1)).SignLog);

            // Closes screens until the log screen is current again.
            while (!(app.Presenter.Current is LogViewModel))
                app.Presenter.Close(app.Presenter.Current);
            log = app.Screen<LogViewModel>();
            log.MoveToTodayCommand.Execute(null);
            AppHarness.Until(() => log.LogDate == Today);
            // Signing today is refused even with a filled header: it is not confirmed and not
            // stored as signed.
            var refused = Sign(app, FillHeader(app, log));
            Assert.False(refused.SignedLogData.Confirmed);
            Assert.False(Mvx.Resolve<ILogHeaderDataAccess>().SelectAll().Single(h => h.Date == Today).IsSigned);
        }

        [Fact]
        public void UpdateSignature_IsUploadedAndComesBackOnTheNextLogin()
        {
            var app = new AppHarness();
            app.SignUp().ShowLogSettings();
            app.Screen<LogSettingsViewModel>().UpdateSignature.Execute(null);
            DrawSignature(app, new byte[] { 7, 8, 9 });

            // A second harness with a fresh data folder, so the signature it shows can only come
            // from the backend after login.
            var again = new AppHarness();
            var login = again.Screen<AuthenticationViewModel>();
            login.Login = app.Email;
            login.Password = "secret1";
            login.WebAuthenticationCommand.Execute(null);
            again.Screen<MainViewModel>().ShowLogSettings();
            again.Screen<LogSettingsViewModel>().UpdateSignature.Execute(null);
            var shown = again.Screen<SignatureViewModel>().SignatureData;
            Assert.Equal(new byte[] { 7, 8, 9 }, shown.Picture);
            Assert.Equal("M0,0 L20,10", shown.Points);
        }

        [Fact]
        public void LogPdf_IsMadeOnTheDeviceForRecentDaysAndByTheServerForOlderOnes()
        {
            // Two answers are queued on the harness input for the prompts that the PDF flow reads.
            var app = new AppHarness("1\n1\n");
            var log = Logs(app, 0);
            log.ShowLogShareCommand.Execute(null);
            app.Screen<LogShareViewModel>().GeneratePdfCommand.Execute(null);
            // The PDF is read as Latin-1 text so that its plain-text parts can be searched.
            var recent = File.ReadAllText(app.Screen<OpenPdfViewModel>().FileName, Encoding.Latin1);
            Assert.Contains("Vehicle: TRUCK-7", recent);

            // Two closes go back from the PDF viewer, past the share screen, to the log.
            app.Presenter.Close(app.Presenter.Current);
            app.Presenter.Close(app.Presenter.Current);
            log.MoveToDayCommand.Execute(Today.AddDays(-20));
            AppHarness.Until(() => log.LogDate == Today.AddDays(-20));
            log.ShowLogShareCommand.Execute(null);
            app.Screen<LogShareViewModel>().GeneratePdfCommand.Execute(null);
            var older = File.ReadAllText(app.Screen<OpenPdfViewModel>().FileName, Encoding.Latin1);
            // The older PDF has a title with the day written as MM/dd/yyyy.
            Assert.Contains("Log of " + Today.AddDays(-20).ToString("MM/dd/yyyy"), older);
        }

        [Fact]
        public void LogEmail_MailsALinkWithTheEncryptedDatesAndDriver()
        {
            var app = new AppHarness();
            app.SignUp().ShowLogs();
            app.Screen<LogViewModel>().ShowLogShareCommand.Execute(null);
            LogShareEmailViewModel email = null;
            // Runs under a German culture, where dates are written with dots. The link must still
            // carry MM/dd/yyyy.
            F_TripTests.InGerman(() => // a device that writes dates as 18.12.2026
            {
                app.Screen<LogShareViewModel>().GetPdfEmailDataCommand.Execute(null);
                email = app.Screen<LogShareEmailViewModel>();
            });
            // The link's query carries Date and DriverId, each DES-encrypted. Decrypting them
            // gives today's date and the user id.
            var query = HttpUtility.ParseQueryString(new Uri(email.Link).Query);
            var encryption = Mvx.Resolve<IEncryption>();
            Assert.Equal(Today.ToString("MM/dd/yyyy"), encryption.DesDecrypt(query["Date"]));
            Assert.Equal(Mvx.Resolve<ILoggedUser>().User.Id.ToString(), encryption.DesDecrypt(query["DriverId"]));
            Assert.Equal("HOS Log", email.Subject);

            email.SendCommand.Execute(null);
            app.Screen<LogShareViewModel>();
            // Sending prints the subject, a newline, then the link.
            Assert.Contains("Subject: HOS Log" + Environment.NewLine + email.Link, app.Output.ToString());
        }
    }
}
