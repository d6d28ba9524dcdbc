/*
 * Sends local rows flagged as created, updated or deleted to the server, then pulls the server's
 * changes and deletions since two stored time markers. Subclasses supply only the conversions
 * between the local entity and its DTO, and may replace Create or react to an id change. Each
 * public entry point takes one lock per instance and turns failures into a false result instead of
 * an exception. Every step tries all rows even after one fails. The receive steps move their
 * marker only after the whole batch was saved.
 */
using System;
using System.Globalization;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Light synchronization of one entity type: sends the local rows marked as created, updated or deleted,
    /// then applies what the server changed since the last synchronization.
    /// </summary>
    public abstract class LightEntitySyncService<TEntity, TDto> : ILightEntitySyncService
        where TEntity : BaseEntity, new()
        where TDto : EntityDto
    {
        /// <summary>
        /// Keeps the three public entry points of one instance from running at the same time, so a
        /// send and a receive never interleave on the same rows.
        /// </summary>
        private readonly object _syncRoot = new object();

        protected readonly IDataAccess<TEntity> DataAccess;
        private readonly IEntityContract<TDto> _contract;
        private readonly IAppConfigurationService _appConfig;
        private readonly string _entityType;

        /// <param name="entityType">Entity type name; keys the "Index" and "Deleted" markers that SyncService.DeleteAllData resets.</param>
        protected LightEntitySyncService(IDataAccess<TEntity> dataAccess, IEntityContract<TDto> contract, IAppConfigurationService appConfig, string entityType)
        {
            DataAccess = dataAccess;
            _contract = contract;
            _appConfig = appConfig;
            _entityType = entityType;
        }

        protected abstract TDto ToDto(TEntity item);

        protected abstract TEntity ToEntity(TDto item);

        /// <summary>
        /// Sends local changes, then fetches the server's changes.
        /// </summary>
        /// <returns>TRUE if every step succeeded</returns>
        public bool PerformLightSync()
        {
            lock (_syncRoot)
            {
                try
                {
                    // Sending comes first, so rows that just reached the server are Synced when
                    // ReceiveChanged looks at them and can take the server's version.
                    var isSynced = SendCreated();
                    // Each step is called before the && test, so short-circuiting never skips a
                    // step; isSynced stays false once any step fails.
                    isSynced = SendUpdated() && isSynced;
                    isSynced = SendDeleted() && isSynced;
                    isSynced = ReceiveChanged() && isSynced;
                    isSynced = ReceiveDeleted() && isSynced;

                    return isSynced;
                }
                catch (Exception exc)
                {
                    // An exception outside TrySend, for example from Index or a select, ends the
                    // pass with false. Markers not yet set keep their old value, so the next pass
                    // fetches the same range again.
                    exc.LogWithContext(_entityType + " synchronization failed");
                    return false;
                }
            }
        }

        public Task<bool> PerformLightSyncAsync()
        {
            // Wraps the synchronous pass in a task; it still takes _syncRoot, so overlapping calls
            // wait for each other.
            return Task.Factory.StartNew(() => PerformLightSync());
        }

        public bool SendUpdatesOnly()
        {
            lock (_syncRoot)
            {
                try
                {
                    // Only rows flagged as updated go out; created and deleted rows wait for
                    // SendOnly or a full pass.
                    return SendUpdated();
                }
                catch (Exception exc)
                {
                    exc.LogWithContext(_entityType + " sending updates failed");
                    return false;
                }
            }
        }

        public bool SendOnly()
        {
            lock (_syncRoot)
            {
                try
                {
                    // The same sends as PerformLightSync, but nothing is received and no marker
                    // moves.
                    var isSent = SendCreated();
                    isSent = SendUpdated() && isSent;
                    isSent = SendDeleted() && isSent;

                    return isSent;
                }
                catch (Exception exc)
                {
                    exc.LogWithContext(_entityType + " sending failed");
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends a created item; the image service overrides it to upload the file.
        /// </summary>
        protected virtual TDto Create(TDto item)
        {
            return _contract.Create(item);
        }

        /// <summary>
        /// Called after a created row got the server's id, for rows that point at it.
        /// </summary>
        protected virtual void OnIdChanged(int localId, int serverId)
        {
        }

        private bool SendCreated()
        {
            var isSent = true;
            foreach (var item in DataAccess.SelectAllCreated())
            {
                // isSent sits after TrySend, so every created row is attempted even after an
                // earlier one failed.
                isSent = TrySend(item, () =>
                {
                    var created = Create(ToDto(item));
                    if (created == null)
                    {
                        // The row keeps its created flag, so it is sent again on the next pass.
                        return false;
                    }

                    var localId = item.Id;
                    // When the server chose another id, the row is removed under the local id,
                    // reinserted under the server id and then OnIdChanged repoints dependents. For
                    // example, local 5 created as 1207 is deleted as 5, saved Synced as 1207, then
                    // OnIdChanged(5, 1207) runs.
                    if (created.Id != localId)
                    {
                        // Runs while item still carries the local id, before the Id is replaced.
                        DataAccess.Delete(item, false);
                        item.Id = created.Id;
                        MarkSynced(item);
                        DataAccess.InsertOrUpdate(item, false);
                        OnIdChanged(localId, created.Id);
                    }
                    else
                    {
                        MarkSynced(item);
                        DataAccess.Update(item, false);
                    }

                    return true;
                }) && isSent;
            }

            return isSent;
        }

        private bool SendUpdated()
        {
            var isSent = true;
            foreach (var item in DataAccess.SelectAllUpdated())
            {
                isSent = TrySend(item, () =>
                {
                    if (_contract.Update(ToDto(item)) == null)
                    {
                        return false;
                    }

                    MarkSynced(item);
                    // An Update result of -1 counts as a failed save.
                    return DataAccess.Update(item, false) != -1;
                }) && isSent;
            }

            return isSent;
        }

        private bool SendDeleted()
        {
            var isSent = true;
            foreach (var item in DataAccess.SelectAllDeleted())
            {
                // The local row is removed only after the server confirms; when Delete returns
                // false, && skips the local delete and the row is tried again next pass.
                isSent = TrySend(item, () => _contract.Delete(item.Id) && DataAccess.Delete(item, false) != -1) && isSent;
            }

            return isSent;
        }

        /// <summary>
        /// Turns an exception from one row into a logged false, so the rest of the batch still
        /// runs.
        /// </summary>
        private bool TrySend(TEntity item, Func<bool> send)
        {
            try
            {
                return send();
            }
            catch (Exception exc)
            {
                exc.LogWithContext(string.Format("Failed to send {0} {1}", _entityType, item.Id));
                return false;
            }
        }

        private bool ReceiveChanged()
        {
            var key = _entityType + "Index";
            // Taken before the request, so changes the server makes during this pass fall after
            // the next marker and are fetched next time.
            var startedAt = DateTime.UtcNow;

            foreach (var dto in _contract.Index(GetMarker(key)))
            {
                var item = ToEntity(dto);
                var local = DataAccess.HardSelect(item.Id);
                if (local != null && local.SyncType != SyncType.Synced)
                {
                    // local changes not sent yet win until they reach the server
                    continue;
                }

                MarkSynced(item);
                if (!DataAccess.InsertOrUpdate(item, false))
                {
                    // Stops without moving the marker, so the whole range is fetched again next
                    // pass; rows saved before the failure are then written once more.
                    return false;
                }
            }

            SetMarker(key, startedAt);
            return true;
        }

        private bool ReceiveDeleted()
        {
            var key = _entityType + "Deleted";
            var startedAt = DateTime.UtcNow;

            foreach (var id in _contract.DeletedSince(GetMarker(key)))
            {
                var local = DataAccess.HardSelect(id);
                // Only Synced rows are removed; a row with unsent local changes stays, and an id
                // not stored locally is ignored.
                if (local != null && local.SyncType == SyncType.Synced && DataAccess.Delete(local, false) == -1)
                {
                    return false;
                }
            }

            SetMarker(key, startedAt);
            return true;
        }

        /// <summary>
        /// Changes the flags in memory only; every caller saves the row afterwards.
        /// </summary>
        private static void MarkSynced(TEntity item)
        {
            item.SyncType = SyncType.Synced;
            item.NeedSync = false;
        }

        private DateTime? GetMarker(string key)
        {
            // On the first pass, or after the stored text is cleared, the marker is null.
            var value = _appConfig.GetString(key, null);
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // RoundtripKind keeps the UTC kind that SetMarker wrote with the "O" format, so the
            // value comes back unshifted.
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private void SetMarker(string key, DateTime value)
        {
            _appConfig.SetString(key, value.ToString("O", CultureInfo.InvariantCulture));
        }
    }
}
