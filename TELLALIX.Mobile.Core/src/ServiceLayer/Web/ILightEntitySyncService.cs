/*
 * Light sync contract with blocking and async forms; every call reports success as a bool.
 */
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface ILightEntitySyncService
    {
        bool PerformLightSync();
        Task<bool> PerformLightSyncAsync();
        bool SendUpdatesOnly();
        bool SendOnly();
    }
}
