/*
 * Drives the settings screens through the app harness against the test backend, and checks that
 * each change reaches the local user row, the server and the stored login. The two save tests
 * follow one pattern. Settings.Url is pointed at a path that answers 404 and a save is tried, the
 * test waits for the error summary and confirms the main screen does not appear, then the URL is
 * restored and a second save must reach the main screen. StoredUser and ServerLogin come from
 * A_AuthTests. The last two tests check which pages and which mail the support actions open.
 */
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;
using static TELLALIX.Mobile.Core.Tests.Jobs.A_AuthTests;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class J_SettingsTests
    {
        [Fact]
        public void ProfileSavesTheNewPasswordAndAutoStatusChangeLocallyAndOnTheServer()
        {
            var app = new AppHarness();
            app.SignUp().ShowAccount();
            var profile = app.Screen<UserProfileViewModel>();
            profile.Password = profile.ConfirmPassword = "newpass1";
            profile.AutoChangeStatus = true;
            Settings.Url = AppHarness.Backend + "/moved/api/v1"; // the server answers 404
            profile.SaveCommand.Execute(null);
            // Until polls because the failed save finishes asynchronously, so the summary must
            // start with the error text before the screen is checked.
            AppHarness.Until(() => profile.ValidationSummary.StartsWith("Sorry, some error occurred during changing user profile"));
            // A failed save must leave the user on the profile screen; one second with no
            // MainViewModel counts as staying.
            Assert.Null(app.Presenter.WaitFor<MainViewModel>(1000));
            Settings.Url = AppHarness.Backend + "/api/v1";
            profile.SaveCommand.Execute(null);
            app.Screen<MainViewModel>();

            var user = StoredUser();
            // NeedSync false shows the second save reached the server, so nothing is left queued
            // for a later sync.
            Assert.Equal(("newpass1", true, false), (user.Pass, user.AutoChangeStatus, user.NeedSync));
            Assert.True((bool)ServerLogin(app.Email, "newpass1")["AutoChangeStatus"]);
            Assert.Equal("newpass1", Mvx.Resolve<IAutoLogin>().GetCredentials().Password); // the next start's login
        }

        [Fact]
        public void LogSettingsRequireNamesAndATimeZoneThenSaveTheProfile()
        {
            var app = new AppHarness();
            app.SignUp().ShowLogSettings();
            var settings = app.Screen<LogSettingsViewModel>();
            settings.FirstName = "J";
            settings.SaveCommand.Execute(null);
            // With only a one-letter first name set, the errors are keyed by exactly FirstName and
            // TimeZoneId; the keys are sorted so the order the view model reports them in does not
            // matter.
            Assert.Equal(new[] { "FirstName", "TimeZoneId" }, settings.Errors.Select(e => e.Key).OrderBy(k => k));

            settings.FirstName = "Jane";
            settings.SecondName = "Roe";
            settings.TimeZoneId = "US/Central";
            settings.DutyCycleRuleId = 2;
            settings.WeekBeginIndex = 0;
            Settings.Url = AppHarness.Backend + "/moved/api/v1"; // the server answers 404
            settings.SaveCommand.Execute(null);
            AppHarness.Until(() => settings.ValidationSummary.StartsWith("Sorry, some error occurred during changing user profile"));
            Assert.Null(app.Presenter.WaitFor<MainViewModel>(1000));
            Settings.Url = AppHarness.Backend + "/api/v1";
            settings.SaveCommand.Execute(null);
            app.Screen<MainViewModel>();

            var user = StoredUser();
            // WeekBeginIndex 0 is stored as the day name "Sunday".
            Assert.Equal(("Jane", "Roe", "US/Central", 2, "Sunday", false),
                (user.FirstName, user.LastName, user.TimeZoneId, user.DutyCycleRuleId, user.WeekBegin, user.NeedSync));
            // The password is still the one SignUp used, since this test changes only the names
            // and the time zone.
            var server = ServerLogin(app.Email, "secret1");
            Assert.Equal("Jane Roe US/Central 2", $"{server["FirstName"]} {server["LastName"]} {server["TimeZoneId"]} {server["DutyCycleRuleId"]}");
        }

        [Fact]
        public void SupportAndIndustryNewsPagesOpenFromTheLoginAndMainScreens()
        {
            var app = new AppHarness();
            app.Screen<AuthenticationViewModel>().SendFeedbackCommand.Execute(null);
            var web = app.Screen<WebViewModel>();
            Assert.Equal(Settings.SupportUrl, web.Url);
            // The web page is closed so the login screen is current again before SignUp runs.
            app.Presenter.Close(web);

            var main = app.SignUp();
            main.ShowSupport();
            Assert.Equal(Settings.SupportUrl, app.Screen<SupportViewModel>().Url);
            main.ShowTools();
            Assert.Equal(Settings.IndustryNews, app.Screen<IndustryNewsViewModel>().Url);
        }

        [Fact]
        public void FeedbackOnAPlaceIsMailedToSupportWithThePlaceNameAndCoordinates()
        {
            var app = new AppHarness();
            using (var atlas = new SQLite.SQLiteConnection(Path.Combine(app.DataFolder, "atlas.db3")))
            {
                // SQLiteConnection.Execute runs one statement at a time, so the schema is split on
                // semicolons and the blank pieces are skipped.
                foreach (var statement in SQLiteAtlasConnectionFactory.Schema.Split(';').Where(s => s.Trim().Length > 0))
                    atlas.Execute(statement);
                atlas.Execute("INSERT INTO Location (Id, Name, Latitude, Longitude) VALUES (?, ?, ?, ?)", 7, "Big Rig Stop", 27.5, -82.25);
            }
            app.Screen<AuthenticationViewModel>();
            // The info screen gets the id of the row inserted above as its locationId parameter.
            app.Presenter.ShowViewModel(new MvxViewModelRequest(typeof(AtlasLocationInfoViewModel), new { locationId = 7 }));
            app.Screen<AtlasLocationInfoViewModel>().SendFeedbackCommand.Execute(null);

            var feedback = app.Screen<SendFeedbackViewModel>();
            Assert.Equal(Config.FeedbackEmails, feedback.To);
            Assert.Equal("Location Info", feedback.Subject);
            Assert.Equal("Location name: Big Rig Stop\nCoordinates: 27.5, -82.25", feedback.Body);

            feedback.SendCommand.Execute(null);
            app.Screen<AtlasLocationInfoViewModel>();
            // The harness writes sent mail to Output as a "[mail]" line, with the recipients
            // joined by a comma and a space.
            Assert.Contains($"[mail] To: {string.Join(", ", Config.FeedbackEmails)}; Subject: Location Info", app.Output.ToString());
        }
    }
}
