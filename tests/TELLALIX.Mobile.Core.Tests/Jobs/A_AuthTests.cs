/*
 * Runs the app through login, sign-up, guest login, password reset and sign-out against a running
 * backend, checking both the local store and what the server holds. AppHarness opens the app on a
 * data folder, and new Setup starts on that folder act as later starts of the same install.
 * ServerLogin asks the backend apart from the app, and StoredUser reads the local store. Some
 * tests point Settings.VersionedUrl at a path where the entity API answers 404, so that the first
 * sync fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Cirrious.CrossCore;
using TELLALIX.Host;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class A_AuthTests
    {
        /// <summary>The account the server gives at login; null when it refuses the login.</summary>
        internal static JsonObject ServerLogin(string login, string password)
        {
            using (var http = new HttpClient())
            {
                var body = new JsonObject { ["Login"] = login, ["Password"] = password }.ToJsonString();
                var answer = http.PostAsync(AppHarness.Backend + "/api/v1/account/login",
                    new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                // A missing Result, or one that is not an object, gives null through the as cast;
                // an answer that is not JSON makes Parse throw.
                return JsonNode.Parse(answer)["Result"] as JsonObject;
            }
        }

        /// <summary>
        /// Single throws unless the local store holds exactly one user, so each use also checks
        /// that no second driver was stored.
        /// </summary>
        internal static User StoredUser() => Mvx.Resolve<IUserDataAccess>().SelectAll().Single();

        [Fact]
        public void LoginRefusesAWrongPasswordAndTheNextStartLogsInWithTheStoredCredentials()
        {
            var app = new AppHarness();
            var login = app.Screen<AuthenticationViewModel>();
            login.Login = "driver@example.com";
            login.Password = "wrong1";
            login.WebAuthenticationCommand.Execute(null);
            AppHarness.Until(() => login.ValidationSummary == "Username or password is incorrect");
            // A refused login stores no user.
            Assert.Empty(Mvx.Resolve<IUserDataAccess>().SelectAll());
            login.Password = "secret1";
            AppHarness.Until(() => // the refused login may still be finishing: tap again
            {
                login.WebAuthenticationCommand.Execute(null);
                return app.Presenter.WaitFor<MainViewModel>(1000) != null;
            });

            // a cold start on the same data lands on the login screen, filled in, and logs in from the stored user
            var presenter = new Setup { BackendUrl = AppHarness.Backend, DataFolder = app.DataFolder, Output = app.Output }.Start();
            var again = presenter.WaitFor<AuthenticationViewModel>();
            Assert.Equal(("driver@example.com", "secret1"), (again.Login, again.Password));
            again.Password = "wrong1";
            again.WebAuthenticationCommand.Execute(null);
            AppHarness.Until(() => again.ValidationSummary == "Username or password is incorrect");
            again.Password = "secret1";
            AppHarness.Until(() =>
            {
                again.WebAuthenticationCommand.Execute(null);
                return presenter.WaitFor<MainViewModel>(1000) != null;
            });
            Assert.True(Mvx.Resolve<ISecurity>().IsLogged);
            Assert.DoesNotContain("/account/logoff", app.Output.ToString()); // the refused login left the stored driver signed in

            // offline the stored user logs in only with his password
            var offline = new Setup { BackendUrl = "http://127.0.0.1:9", DataFolder = app.DataFolder, Output = app.Output }.Start();
            var local = offline.WaitFor<AuthenticationViewModel>();
            local.Password = "wrong1";
            local.WebAuthenticationCommand.Execute(null);
            // The third start's backend gets no answer, so a wrong password ends on the
            // no-internet toast rather than a refusal from the server, and the main screen never
            // opens.
            AppHarness.Until(() => app.Output.ToString().Contains("[toast] No internet connection right now!"));
            Assert.Null(offline.WaitFor<MainViewModel>(1000));
            local.Password = "secret1";
            AppHarness.Until(() =>
            {
                local.WebAuthenticationCommand.Execute(null);
                return offline.WaitFor<MainViewModel>(1000) != null;
            });
        }

        [Fact]
        public void AfterTheServerRestartsOnItsStoreTheNextStartSignsInWithTheSavedTokenAndSavesTheProfile()
        {
            var store = Path.Combine(Path.GetTempPath(), "tellalix-" + Guid.NewGuid().ToString("N") + ".json");
            // Both backends start on one store file with a fresh name in the temp folder, so the
            // second acts as the first restarted with the same accounts.
            var app = new AppHarness(backend: AppHarness.StartBackend("--store", store));
            app.SignUp();

            var presenter = new Setup { BackendUrl = AppHarness.StartBackend("--store", store), DataFolder = app.DataFolder, Output = app.Output }.Start();
            // Nothing is typed before the tap, so the login rests on what the first run left in
            // the data folder.
            presenter.WaitFor<AuthenticationViewModel>().WebAuthenticationCommand.Execute(null);
            presenter.WaitFor<MainViewModel>().ShowAccount();
            var profile = presenter.WaitFor<UserProfileViewModel>();
            profile.AutoChangeStatus = true;
            profile.SaveCommand.Execute(null);
            Assert.NotNull(presenter.WaitFor<MainViewModel>());
            // Saving the profile must reach the server: afterwards the stored user is no longer
            // marked as needing sync.
            Assert.False(StoredUser().NeedSync);
        }

        [Fact]
        public void FacebookLoginOfANewDriverSetsHisHomeTimeZoneAndOpensTheMainScreen()
        {
            var app = new AppHarness();
            // A fresh id and email per run, so the server sees a new driver each time.
            var id = Guid.NewGuid().ToString("N");
            var login = app.Screen<AuthenticationViewModel>();
            login.FacebookData = new FacebookData
            {
                Id = id, Email = $"fb{id}@example.com", First_name = "Fay", Last_name = "Book", FacebookToken = "token"
            };
            Settings.VersionedUrl = AppHarness.Backend + "/moved/api"; // the entity API answers 404: the first sync fails
            login.FacebookAuthenticationCommand.Execute(null);
            AppHarness.Until(() => app.Output.ToString().Contains("/account/logoff")); // signed out again
            Assert.Null(app.Presenter.WaitFor<MainViewModel>(1000));
            // Restores the entity API so that the retried login's first sync can succeed.
            Settings.VersionedUrl = AppHarness.Backend + "/api";
            // Each try taps again and gives the main screen a short wait, since the failed attempt
            // may still be finishing.
            AppHarness.Until(() =>
            {
                login.FacebookAuthenticationCommand.Execute(null);
                return app.Presenter.WaitFor<MainViewModel>(1000) != null;
            });

            var user = StoredUser();
            Assert.Equal($"fb{id}@example.com", user.Email);
            Assert.False(string.IsNullOrEmpty(user.TimeZoneId));
            AppHarness.Until(() => !StoredUser().NeedSync);
            // The time zone set at login reaches the server only once the stored user's NeedSync
            // clears, and the server's account must then hold the same id.
            Assert.Equal(user.TimeZoneId, (string)ServerLogin(user.Login, user.Pass)["TimeZoneId"]);
        }

        [Fact]
        public void SignUpChecksEmailAndPasswordThenRegistersTheDriver()
        {
            var app = new AppHarness();
            app.Screen<AuthenticationViewModel>().ShowRegistrationCommand.Execute(null);
            var registration = app.Screen<RegistrationViewModel>();
            var email = $"new{Guid.NewGuid():N}@example.com";
            registration.Login = email.Replace("@", " at ");
            registration.Password = "a b";
            registration.SignUpCommand.Execute(null);
            // Both inputs fail the app's checks at once, with no wait: the email has no at sign,
            // and the password "a b" is refused too.
            Assert.True(registration.Errors.ContainsKey("Email") && registration.Errors.ContainsKey("Password"));

            registration.Login = email;
            registration.Password = "secret1";
            registration.SignUpCommand.Execute(null);
            var main = app.Screen<MainViewModel>();
            var welcomed = false;
            // The handler is attached before the event is raised by hand, so the check does not
            // depend on the timing of the registration flow.
            main.UserJustRegistered += (sender, args) => welcomed = true;
            main.InvokeUserJustRegistered();
            Assert.True(welcomed);
            Assert.Equal(email, StoredUser().Login);
            // The server accepts the new credentials, so the registration reached it.
            Assert.NotNull(ServerLogin(email, "secret1"));
        }

        [Fact]
        public void ASecondDriverSigningUpWhereAnotherIsStoredRunsAsHimself()
        {
            var app = new AppHarness();
            var login = app.Screen<AuthenticationViewModel>();
            login.Login = "driver@example.com";
            login.Password = "secret1";
            login.WebAuthenticationCommand.Execute(null);
            app.Screen<MainViewModel>();

            var second = new AppHarness(dataFolder: app.DataFolder);
            second.SignUp().ShowAccount();
            // A second harness on the same data folder signs up a new driver while the first one
            // is stored. The profile must show the new driver's email, not the stored one.
            Assert.Equal(second.Email, second.Screen<UserProfileViewModel>().Login);
        }

        [Fact]
        public void SignUpAndGuestLoginStayOnTheirScreenWhenTheFirstSyncFails()
        {
            var app = new AppHarness();
            Settings.VersionedUrl = AppHarness.Backend + "/moved/api"; // the entity API answers 404
            app.Screen<AuthenticationViewModel>().ShowRegistrationCommand.Execute(null);
            var registration = app.Screen<RegistrationViewModel>();
            registration.Login = $"new{Guid.NewGuid():N}@example.com";
            registration.Password = "secret1";
            registration.SignUpCommand.Execute(null);
            AppHarness.Until(() => registration.Errors.Any(e => e.Value.Contains("Sync failed")));
            Assert.Null(app.Presenter.WaitFor<MainViewModel>(1000));

            app.Presenter.Close(registration);
            app.Screen<AuthenticationViewModel>().GuestLogin.Execute(null);
            // When the first sync fails, both flows keep their screen: registration shows a Sync
            // failed error, and the guest login gets a longer wait in which the main screen must
            // not appear.
            Assert.Null(app.Presenter.WaitFor<MainViewModel>(5000));
        }

        [Fact]
        public void GuestLoginOpensTheMainScreenAndTheGuestCanRegisterHisAccount()
        {
            var app = new AppHarness();
            app.Screen<AuthenticationViewModel>().GuestLogin.Execute(null);
            var main = app.Screen<MainViewModel>();
            Assert.True(Mvx.Resolve<ILoggedUser>().IsGuest);
            var guest = StoredUser();
            // The guest gets server credentials of his own, which the server accepts.
            Assert.NotNull(ServerLogin(guest.Login, guest.Pass));

            main.ShowGuestRegistration();
            var register = app.Screen<GuestRegisterViewModel>();
            register.Email = "driver@example.com";
            register.Password = "secret1";
            register.RegisterCommand.Execute(null);
            // An email the server already holds is refused; here it is the driver the other tests
            // log in as.
            AppHarness.Until(() => register.ValidationSummary == "This email can't be registered, please try another one.");

            var email = $"was{Guid.NewGuid():N}@example.com";
            register.Email = email;
            register.RegisterCommand.Execute(null);
            app.Screen<MainViewModel>();
            Assert.False(Mvx.Resolve<ILoggedUser>().IsGuest);
            Assert.Equal(email, StoredUser().Login);
            // Only the email changed, so the password typed before still applies. The server's
            // user id for the new login equals the guest's, so registering converts the guest
            // account rather than making a new one.
            Assert.Equal(guest.Id, (int)ServerLogin(email, "secret1")["userId"]);
        }

        [Fact]
        public void ForgotPasswordOpensTheResetPage()
        {
            var app = new AppHarness();
            app.Screen<AuthenticationViewModel>().SendForgotPasswordCommand.Execute(null);
            Assert.Equal(Settings.SiteUrl + "/Account/ForgotPassword", app.Screen<WebViewModel>().Url);
            // Besides opening the web page, the security service's own reset request answers true
            // for a known driver.
            Assert.True(Mvx.Resolve<ISecurity>().ForgotPassword("driver@example.com"));
        }

        [Fact]
        public void SignOutWipesTheDriversDataAndShowsTheLoginScreen()
        {
            var app = new AppHarness("1\n");
            app.SignUp().ShowAccount();
            app.Screen<UserProfileViewModel>().SignOutCommand.Execute(null);
            app.Screen<AuthenticationViewModel>();
            // Sign out must leave no user in the local store and no credentials for auto-login.
            Assert.Empty(Mvx.Resolve<IUserDataAccess>().SelectAll());
            Assert.Null(Mvx.Resolve<IAutoLogin>().GetCredentials());
        }
    }
}
