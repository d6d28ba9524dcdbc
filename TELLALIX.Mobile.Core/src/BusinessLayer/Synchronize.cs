/*
 * Runs one synchronization pass for the logged-in user. It starts the general sync service,
 * uploads the signature and pushes profile changes. The user's NeedSync flag is cleared in the
 * local database only when both the profile upload and the signature upload succeeded. A
 * process-wide lock keeps passes from overlapping, and a call that finds one running returns at
 * once. Failures inside the pass are logged, not thrown.
 */
using System;
using System.Threading;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    [UsedImplicitly]
    public class Synchronize : DataBaseConnection, ISynchronize
    {
        /// <summary>
        /// The lock object is static, so the guard is shared by all instances.
        /// </summary>
        private static readonly object LockObject = new object();

        readonly IAuthorize _authorize;
        private readonly ILoggedUser _loggedUser;
        private readonly ISignature _signature;
        private readonly ISyncService _syncService;

        public Synchronize(IAuthorize authorize, ILoggedUser loggedUser, ISignature signature, ISQLiteConnectionFactory factory, ISyncService syncService) : base(factory)
        {
            _authorize = authorize;
            _loggedUser = loggedUser;
            _signature = signature;
            _syncService = syncService;
        }

        public void DoSynchronize()
        {
            var user = _loggedUser.User;
            if (user == null)
                return;

            var lockTaken = false;
            try
            {
                // TryEnter does not wait: a call made while a pass runs simply returns, and the
                // finally block releases the lock only if this call took it.
                lockTaken = Monitor.TryEnter(LockObject);
                if (!lockTaken)
                    return;

                using (var connection = DbConnection)
                {
                    _syncService.SyncAllAsync();

                    var signatureSynced = SendSignature(_signature);

                    var prevUser = _loggedUser.User;
                    var isProfileSynced = SyncUserProfile(prevUser, _authorize);
                    // isProfileSynced is null when the profile needed no upload, and in that case
                    // NeedSync is left as it is.
                    if (isProfileSynced != null && (bool) isProfileSynced && signatureSynced)
                    {
                        // The user is re-read from the database by id before the flag is cleared,
                        // and the logged user is then replaced by that fresh row.
                        var userFromDb = connection.Get<User>(prevUser.Id);
                        userFromDb.NeedSync = false;
                        connection.Update(userFromDb);
                        _loggedUser.User = userFromDb;
                    }
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(LockObject);
            }
        }

        private static bool SendSignature(ISignature signature)
        {
            try
            {
                signature.SyncSignature();
                return true;
            }
            catch (Exception)
            {
                // A signature upload failure turns into false, which keeps NeedSync set.
                return false;
            }
        }

        /// <summary>
        /// Returns null when the user is neither created nor updated locally and NeedSync is false.
        /// Otherwise it returns ChangeProfile's answer, and exceptions from ChangeProfile propagate
        /// to the caller.
        /// </summary>
        public bool? SyncUserProfile(User user, IAuthorize authorize)
        {
            var syncProfile = (user.SyncType == SyncType.Updated ||
                               user.SyncType == SyncType.Created ||
                               user.NeedSync)
                ? (bool?) authorize.ChangeProfile(user)
                : null;

            return syncProfile;
        }
    }
}
