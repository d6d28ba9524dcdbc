/*
 * Relays login, logout and profile-change notifications from the security and authorization
 * services as its own events, so listeners subscribe to one object. Each relay drops the source's
 * sender and arguments and raises with this daemon as sender and an empty EventArgs. The three
 * subscriptions made in the constructor are removed again in OnDispose.
 */
using TELLALIX.Mobile.Core.ServiceLayer.Web;

namespace TELLALIX.Mobile.Core.BusinessLayer.Daemons
{
    using System;

    public class UserDaemon : BaseDaemon
    {
        private readonly ISecurity _security;
        private readonly IAuthorize _authorize;

        public event EventHandler UserLoggedIn;

        public event EventHandler UserLoggedOut;

        public event EventHandler UserProfileChanged;

        public UserDaemon(
            ISecurity security,
            IAuthorize authorize)
        {
            _security = security;
            _authorize = authorize;
            _security.LoggedIn += OnUserLoggedIn;
            _security.LoggedOut += OnUserLoggedOut;
            _authorize.UserProfileChanged += OnUserProfileChanged;
        }

        private void OnUserLoggedIn(object sender, EventArgs e)
        {
            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from causing a null invocation.
            EventHandler handler = UserLoggedIn;
            if (handler == null) return;

            handler(this, new EventArgs());
        }

        private void OnUserLoggedOut(object sender, EventArgs e)
        {
            EventHandler handler = UserLoggedOut;
            if (handler == null) return;

            handler(this, new EventArgs());
        }

        private void OnUserProfileChanged(object sedner, EventArgs e)
        {
            EventHandler handler = UserProfileChanged;
            if (handler == null) return;

            handler(this, new EventArgs());
        }

        protected override void OnDispose()
        {
            // Detaching stops the services' events from calling into this daemon once it is
            // disposed.
            _security.LoggedIn -= OnUserLoggedIn;
            _security.LoggedOut -= OnUserLoggedOut;
            _authorize.UserProfileChanged -= OnUserProfileChanged;
        }
    }
}
