namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes vehicle inspection reports with the server.
    /// </summary>
    public interface IDvirSyncService : ILightEntitySyncService
    {
    }
}
