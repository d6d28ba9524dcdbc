/*
 * Runs a full synchronization and syncs a user profile, returning a three-state result.
 */
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.Web;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface ISynchronize
    {
        void DoSynchronize();

        bool? SyncUserProfile(User user, IAuthorize authorize);
    }
}
