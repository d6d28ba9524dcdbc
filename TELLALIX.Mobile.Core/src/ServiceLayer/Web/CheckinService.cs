/*
 * Turns a stored check-in and the signed-in user into a check-in request. It posts that request
 * through the driver contract and returns the contract's success flag.
 */
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
	public class CheckinService : ICheckinService
    {
		private readonly IDriverContract _driverContract;
		private readonly ITimeZoneService _timeZoneService;

		public CheckinService(IDriverContract driverContract, ITimeZoneService timeZoneService)
        {
			_driverContract = driverContract;
			_timeZoneService = timeZoneService;
        }

		public bool DoCheckin(Checkin checkin, User user)
        {
            // latitude, longitude
            double latitude, longitude;
            // Splits the stored location into the latitude and longitude the request needs.
            checkin.Location.GetLatLng(out latitude, out longitude);

			// time zone
            int currentTimeZoneOffset = _timeZoneService.GetTimeZoneOffset();

			// The time zone offset is read when the check-in is sent, not when it was recorded.
			// The token comes from the user, Accuracy is null when there is no location, and
			// CheckInType is sent as the text from GetStringValue.
			var model = new CheckIn
			{
			    Created = checkin.Created, 
                DriverId = checkin.DriverId, 
                CreatedBy = checkin.CreatedBy,
				Latitude = latitude, 
                Longitude = longitude, 
                Accuracy = checkin.Location == null ? null: (double?)checkin.Location.Accuracy, 
                Notes =  checkin.Notes,
                PoiId =  checkin.PoiId, 
                TimeZone =  currentTimeZoneOffset, 
                Token = user.Token, 
                TripId = checkin.TripId,
                CheckInType = checkin.CheckInType.GetStringValue()
			};

			var result = _driverContract.Checkin(model);
			return result;
        }
    }
}
