/*
 * Starts a background synchronization when an internet connection is regained. It runs only when a
 * user is logged in and no successful sync has been recorded within the last hour. The constructor
 * subscribes to the tool service's connection event and Dispose unsubscribes. Each regained
 * connection queues a task. A static lock lets only one sync run at a time across all instances,
 * and overlapping attempts simply return. The last successful sync time is kept in app
 * configuration.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer.Daemons
{
    public class NetworkConnectionDaemon : BaseDaemon
    {
        /// <summary>
        /// Static, so it also serializes syncs across separate daemon instances.
        /// </summary>
        private static readonly object LockObject = new object();
        private readonly IToolService _toolService;
        private readonly ISynchronize _synchronize;
        private readonly IAppConfigurationService _configurationService;
        private readonly ILoggedUser _loggedUser;

        public NetworkConnectionDaemon(IToolService toolService, ISynchronize synchronize, IAppConfigurationService configurationService, ILoggedUser loggedUser)
        {
            _toolService = toolService;
            _synchronize = synchronize;
            _configurationService = configurationService;
            _loggedUser = loggedUser;
            _toolService.InternetConnectionChanged += OnInternetConnectionChanged;
        }

        protected override void OnDispose()
        {
            _toolService.InternetConnectionChanged -= OnInternetConnectionChanged;
        }

        private void OnInternetConnectionChanged(object sender, InternetConnectionChangedEventArgs e)
        {
            if (!e.HasConnection)
            {
                return;
            }

            // Runs on a task so the event handler returns at once.
            Task.Factory.StartNew(Synchronize);
        }

        private void Synchronize()
        {
            var lockTaken = false;
            try
            {
                // Does not wait. If a sync is already running, this attempt is dropped rather than
                // queued.
                Monitor.TryEnter(LockObject, ref lockTaken);
                if (!lockTaken)
                {
                    return;
                }

                var dateTimeStr = _configurationService.GetString("lastBackgroundSyncTime", null);
                var lastBackgroundSyncTime = default(DateTime);
                // An unparseable stored value is cleared and treated as never synced, and a
                // missing value also leaves default(DateTime), so a sync is due.
                if (!string.IsNullOrWhiteSpace(dateTimeStr) && !DateTime.TryParse(dateTimeStr, out lastBackgroundSyncTime))
                {
                    _configurationService.SetString("lastBackgroundSyncTime", null);
                    lastBackgroundSyncTime = default(DateTime);
                }
                // For example, a sync 30 minutes ago skips this one, while one 2 hours ago lets it
                // proceed.
                if (lastBackgroundSyncTime > DateTime.UtcNow.AddHours(-1))
                {
                    return;
                }

                if (_loggedUser.User == null)
                {
                    return;
                }

                _synchronize.DoSynchronize();
                // Written only when DoSynchronize returns normally. An exception is logged
                // instead, so the next connection event retries.
                _configurationService.SetString("lastBackgroundSyncTime", DateTime.UtcNow.ToString());
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Exits only when the lock was actually taken.
                if (lockTaken)
                {
                    Monitor.Exit(LockObject);
                }
            }
        }
    }
}
