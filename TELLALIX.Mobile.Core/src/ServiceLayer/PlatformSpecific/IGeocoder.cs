/*
 * Reverse geocoding: turns a latitude and longitude into a list of addresses.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.ViewModels;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IGeocoder
    {
        List<Address> GetFromLocation(double lat, double lng);
    }
}
