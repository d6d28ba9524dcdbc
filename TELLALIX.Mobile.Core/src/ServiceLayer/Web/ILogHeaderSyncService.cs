namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes daily log headers with the server.
    /// </summary>
    public interface ILogHeaderSyncService : ILightEntitySyncService
    {
    }
}
