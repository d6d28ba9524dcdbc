/*
 * Static helpers that pass internet-connectivity checks to a tool service resolved once from the
 * container, plus a generic swap.
 */
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    public static class ToolsExtensions
    {
        private static readonly IToolService ToolService;

        /// <summary>
        /// Runs once, before the class is first used; if resolution throws, every later call fails
        /// with TypeInitializationException.
        /// </summary>
        static ToolsExtensions()
        {
            ToolService = ContainerExtensions.Resolve<IToolService>();
        }

        public static async Task<bool> IsInternetConnectionAvailableAsync()
        {
            var result = await ToolService.IsInternetAvailableAsync();
            return result;
        }

        public static bool IsInternetConnectionAvailable()
        {
            var result = ToolService.IsInternetAvailable();
            return result;
        }

        /// <summary>
        /// Exchanges both variables through a temporary; passing one variable twice leaves it
        /// unchanged.
        /// </summary>
        public static void Swap<T>(ref T lhs, ref T rhs) { T temp = lhs; lhs = rhs; rhs = temp; }
    }
}
