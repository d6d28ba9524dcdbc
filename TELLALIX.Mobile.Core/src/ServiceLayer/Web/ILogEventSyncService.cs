namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes duty status log events with the server.
    /// </summary>
    public interface ILogEventSyncService : ILightEntitySyncService
    {
    }
}
