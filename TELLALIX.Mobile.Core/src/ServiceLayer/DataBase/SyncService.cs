/*
 * Coordinates synchronization of the local database with the server by fanning each request out to
 * per-entity sync services: log headers and events, trip orders, stops, POIs and check-ins,
 * documents, images and DVIRs. Grouped methods combine the per-entity boolean results into one
 * success flag, running each group in a fixed order. There are three flavors: light sync,
 * send-only, and async. The class also wipes all local data, stored files and the per-entity
 * configuration keys, and reports whether anything is still unsynced.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;

using System;
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public class SyncService : DataBaseService, ISyncService
    {
        /// <summary>
        /// Used only by DeleteAllData to remove the stored signature and PDF files.
        /// </summary>
        private readonly IFileService _fileService;

        /// <summary>
        /// Backs both the full local wipe and the synced-state check.
        /// </summary>
        private readonly ISyncDataAccess _syncDataAccess;
        private readonly ILogHeaderSyncService _logHeaderSync;
        private readonly ILogEventSyncService _logEventSync;
        private readonly IDvirSyncService _dvirSync;
        private readonly ITripOrderSyncService _tripSync;
        private readonly ITripStopSyncService _tripStopSync;
        private readonly IDocumentSyncService _documentSync;
        private readonly IImageSyncService _imageSync;
        private readonly IPoiSyncService _poiSync;
        private readonly ITripCheckinSyncService _tripCheckinSync;
        /// <summary>
        /// Holds per-entity "Deleted" and "Index" string keys that DeleteAllData resets.
        /// </summary>
        private readonly IAppConfigurationService _appConfig;

        /// <summary>
        /// Dependencies are stored as given, with no null checks, so a missing service only
        /// surfaces when the method using it runs.
        /// </summary>
        public SyncService(IFileService fileService, ISyncDataAccess syncDataAccess, ILogHeaderSyncService logHeaderSync, ILogEventSyncService logEventSync, IDvirSyncService dvirSync, ITripOrderSyncService tripSync, ITripStopSyncService tripStopSync, IDocumentSyncService documentSync, IImageSyncService imageSync, IPoiSyncService poiSync, ITripCheckinSyncService tripCheckinSync, IAppConfigurationService appConfig)
        {
            _fileService = fileService;

            _syncDataAccess = syncDataAccess;
            _logHeaderSync = logHeaderSync;
            _logEventSync = logEventSync;
            _dvirSync = dvirSync;
            _tripSync = tripSync;
            _tripStopSync = tripStopSync;
            _documentSync = documentSync;
            _imageSync = imageSync;
            _poiSync = poiSync;
            _tripCheckinSync = tripCheckinSync;
            _appConfig = appConfig;
        }

        /// <summary>
        /// Synchronizes all unsynced entities
        /// </summary>
        /// <returns>TRUE if sync was successful</returns>
        public bool SyncAll()
        {
            // Each later step calls its service before the "&& isSynced" check, so every group
            // runs even after an earlier failure, and the result is true only if all succeed. For
            // example, logs false and trips true gives false, but trips still synced.
            var isSynced = SyncLogs();
            isSynced = SyncTrips() && isSynced;
            // Because of short-circuiting, SyncImages runs only when SyncDocuments returned true.
            isSynced = SyncDocuments() && SyncImages() && isSynced;
            isSynced = SyncDvirs() && isSynced;

            return isSynced;
        }

        /// <summary>
        /// Same order and combining rules as SyncAll, but calls each service's SendOnly instead of
        /// PerformLightSync.
        /// </summary>
        public bool SyncAllSendOnly()
        {
            var isSynced = SyncLogsSendOnly();
            isSynced = SyncTripsSendOnly() && isSynced;
            isSynced = SyncDocumentsSendOnly() && SyncImagesSendOnly() && isSynced;
            isSynced = SyncDvirsSendOnly() && isSynced;

            return isSynced;
        }

        /// <summary>
        /// Synchronizes all unsynced entities
        /// </summary>
        /// <returns>TRUE if sync was successful</returns>
        public Task<bool> SyncAllAsync()
        {
            // Runs the blocking SyncAll steps on a task-pool task. Unlike SyncAll, any exception
            // is caught here, logged and turned into false, so callers awaiting this never see it
            // thrown.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var isSynced = SyncLogs();
                    isSynced = SyncTrips() && isSynced;
                    isSynced = SyncDocuments() && SyncImages() && isSynced;
                    isSynced = SyncDvirs() && isSynced;
                    return isSynced;
                }
                catch (Exception exc)
                {
                    exc.LogWithContext("Synchronization failed");
                    return false;
                }
            });
        }

        public bool SyncLogs()
        {
            var isSynced = _logHeaderSync.PerformLightSync();
            isSynced = _logEventSync.PerformLightSync() && isSynced;

            return isSynced;
        }

        public bool SyncLogsSendOnly()
        {
            var isSynced = _logHeaderSync.SendOnly();
            isSynced = _logEventSync.SendOnly() && isSynced;

            return isSynced;
        }

        public async Task<bool> SyncLogsAsync()
        {
            // The second service starts only after the first completes; await applies to the call
            // before "&&" combines the results.
            var isSynced = await _logHeaderSync.PerformLightSyncAsync();
            isSynced = await _logEventSync.PerformLightSyncAsync() && isSynced;

            return isSynced;
        }

        public bool SyncTrips()
        {
            // Trip orders sync before their stops, POIs and check-ins. Each result is ANDed so all
            // four always run.
            var isSynced = _tripSync.PerformLightSync();
            isSynced = _tripStopSync.PerformLightSync() && isSynced;
            isSynced = _poiSync.PerformLightSync() && isSynced;
            isSynced = _tripCheckinSync.PerformLightSync() && isSynced;

            return isSynced;
        }

        public bool SyncTripsSendOnly()
        {
            var isSynced = _tripSync.SendOnly();
            isSynced = _tripStopSync.SendOnly() && isSynced;
            isSynced = _poiSync.SendOnly() && isSynced;
            isSynced = _tripCheckinSync.SendOnly() && isSynced;

            return isSynced;
        }

        public async Task<bool> SyncTripsAsync()
        {
            var isSynced = await _tripSync.PerformLightSyncAsync();
            isSynced = await _tripStopSync.PerformLightSyncAsync() && isSynced;
            isSynced = await _poiSync.PerformLightSyncAsync() && isSynced;
            isSynced = await _tripCheckinSync.PerformLightSyncAsync() && isSynced;

            return isSynced;
        }

        public bool SyncDocuments()
        {
            return _documentSync.PerformLightSync();
        }

        public bool SyncDocumentsSendOnly()
        {
            return _documentSync.SendOnly();
        }

        public async Task<bool> SyncDocumentsAsync()
        {
            return await _documentSync.PerformLightSyncAsync();
        }

        public bool SyncImages()
        {
            return _imageSync.PerformLightSync();
        }

        public bool SyncImagesSendOnly()
        {
            return _imageSync.SendOnly();
        }

        public async Task<bool> SyncImagesAsync()
        {
            return await _imageSync.PerformLightSyncAsync();
        }

        public bool SyncDvirs()
        {
            return _dvirSync.PerformLightSync();
        }

        public bool SyncDvirsSendOnly()
        {
            return _dvirSync.SendOnly();
        }

        public async Task<bool> SyncDvirsAsync()
        {
            return await _dvirSync.PerformLightSyncAsync();
        }

        /// <summary>
        /// Deletes all local data
        /// </summary>
        /// <returns>TRUE if deletion was successful</returns>
        public bool DeleteAllData()
        {
            try
            {
                // delete all
                _syncDataAccess.DeleteAllData();

                _fileService.DeleteSignature();

                _fileService.DeleteAllPdf();

                //reset deleted bool and index
                //for each entity type
                var entityTypes = new[]
                {
                    "Documents",
                    "Images",
                    "DVIR",
                    "LogEvents",
                    "LogHeaders",
                    "TripOrders",
                    "TripCheckins",
                    "TripStops",
                    "Pois",
                    "Messages"
                };

                for (int i = 0; i < entityTypes.Length; i++)
                {
                    // Setting null clears the stored value so the next sync starts without a
                    // remembered deletion flag or index.
                    _appConfig.SetString(entityTypes[i] + "Deleted", null);
                    _appConfig.SetString(entityTypes[i] + "Index", null);
                }

                return true;
            }
            catch (Exception exc)
            {
                exc.LogWithContext("Error while Deleting all data");
                return false;
            }
        }

        /// <summary>
        /// Checks if all entities are already synchronized
        /// </summary>
        /// <returns>TRUE if indeed everything is synced</returns>
        public bool CheckIsSynced()
        {
            // The answer comes entirely from the data-access layer; no sync service is consulted.
            var result = _syncDataAccess.CheckIsSynced();
            return result;
        }
    }
}
