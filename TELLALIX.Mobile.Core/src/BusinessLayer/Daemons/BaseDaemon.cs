/*
 * Base for background daemons, whose Dispose just forwards to the subclass's OnDispose cleanup.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Daemons
{
    public abstract class BaseDaemon : IDisposable
    {
        protected abstract void OnDispose();

        #region Implementation of IDisposable

        public void Dispose()
        {
            OnDispose();
        }

        #endregion
    }
}
