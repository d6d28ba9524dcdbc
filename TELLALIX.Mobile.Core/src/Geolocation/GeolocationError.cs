/*
 * Lists geolocation failures; PositionUnavailable is 0, the default value.
 */
namespace TELLALIX.Mobile.Core.Geolocation
{
    public enum GeolocationError
    {
        PositionUnavailable = 0,
        Unauthorized = 1,
    }
}
