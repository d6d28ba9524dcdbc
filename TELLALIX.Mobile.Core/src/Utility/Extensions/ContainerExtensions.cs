using Cirrious.CrossCore;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Access to the services registered in the IoC container.
    /// </summary>
    public static class ContainerExtensions
    {
        public static T Resolve<T>() where T : class
        {
            return Mvx.Resolve<T>();
        }
    }
}
