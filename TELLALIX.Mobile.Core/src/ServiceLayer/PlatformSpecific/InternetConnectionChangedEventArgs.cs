/*
 * Carries whether an internet connection is available after a connectivity change; the flag is
 * fixed at construction and read-only afterwards.
 */
using System;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public class InternetConnectionChangedEventArgs : EventArgs
    {
        private readonly bool _hasConnection;

        public InternetConnectionChangedEventArgs(bool hasConnection)
        {
            _hasConnection = hasConnection;
        }

        public bool HasConnection
        {
            get { return _hasConnection; }
        }
    }
}
