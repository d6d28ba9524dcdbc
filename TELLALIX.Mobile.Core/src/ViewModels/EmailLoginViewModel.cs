/*
 * Login form screen that adds nothing to AuthenticationViewModel and takes all its behavior from
 * it.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// The login and password form: signs in through the same path as <see cref="AuthenticationViewModel"/>.
    /// </summary>
    [UsedImplicitly]
    public class EmailLoginViewModel : AuthenticationViewModel
    {
        /// <summary>
        /// Passes all eleven services to the base in the same order. IUserDataAccess arrives twice,
        /// as userAccess and as userDataAccess, and both are passed on.
        /// </summary>
        public EmailLoginViewModel(ITimeZoneDialogService timeZoneDialogService, IUserDataAccess userAccess, IAuthorize authorize, ISecurity security, ILoggedUser loggedUser, IAutoLogin autoLogin, ISyncService syncService, ICurrentLocation currentLocation, ICurrentTrip currentTrip, IUserDataAccess userDataAccess, IAppConfigurationService configuration)
            : base(timeZoneDialogService, userAccess, authorize, security, loggedUser, autoLogin, syncService, currentLocation, currentTrip, userDataAccess, configuration)
        {
        }
    }
}
