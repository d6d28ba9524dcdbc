namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes documents with the server.
    /// </summary>
    public interface IDocumentSyncService : ILightEntitySyncService
    {
    }
}
