/*
 * Syncs all data or one area (logs, trips, documents, images, inspections), each in blocking and
 * Task forms, plus a send-only full sync, a data wipe and a synced check.
 */
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface ISyncService : IDataBaseService
    {
        bool SyncAll();

        bool SyncAllSendOnly();

        Task<bool> SyncAllAsync();

        bool SyncLogs();

        Task<bool> SyncLogsAsync();

        bool SyncTrips();

        Task<bool> SyncTripsAsync();

        bool SyncDocuments();

        Task<bool> SyncDocumentsAsync();

        bool SyncImages();

        Task<bool> SyncImagesAsync();

        bool SyncDvirs();

        Task<bool> SyncDvirsAsync();

        bool DeleteAllData();

        bool CheckIsSynced();
    }
}
