namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Synchronizes document page images with the server.
    /// </summary>
    public interface IImageSyncService : ILightEntitySyncService
    {
    }
}
