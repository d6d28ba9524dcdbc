/*
 * Checks that a fresh app opens on the login screen and that the seeded driver's credentials reach
 * the main screen.
 */
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class StartTests
    {
        [Fact]
        public void AppStartsOnTheLoginScreenAndARegisteredDriverReachesTheMainScreen()
        {
            var app = new AppHarness();
            var login = app.Screen<AuthenticationViewModel>();

            login.Login = "driver@example.com";
            login.Password = "secret1";
            login.WebAuthenticationCommand.Execute(null);

            app.Screen<MainViewModel>();
        }
    }
}
