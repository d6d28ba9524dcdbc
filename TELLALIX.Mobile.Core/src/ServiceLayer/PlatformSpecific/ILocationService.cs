/*
 * Location results arrive through LocationUpdated, so subscribe before calling
 * GetBestLocationImmediate.
 */
using System;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ILocationService
    {
        event EventHandler LocationUpdated;

        void GetBestLocationImmediate();
    }
}
