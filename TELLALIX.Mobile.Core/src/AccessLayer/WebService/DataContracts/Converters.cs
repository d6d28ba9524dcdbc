/*
 * Maps web-service response objects for trips, stops, users, points of interest and logs onto the
 * app's DTO and database types. Each mapper returns null for a null input. The trip mapper runs
 * the stop mapper over every response stop, and each stop then maps its creator and its point of
 * interest. The trip's manager becomes a database user. Weight strings are parsed with the
 * invariant culture, so a dot is the decimal separator on any device.
 */
using System.Globalization;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TripOrder = TELLALIX.Mobile.Core.Entities.DTO.TripOrder;
using TripStop = TELLALIX.Mobile.Core.Entities.DTO.TripStop;
using DbUser = TELLALIX.Mobile.Core.Entities.DB.User;
using Trip = TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses.TripOrder;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts
{
	public static class Converters
	{
		public static TripOrder ConvertResponceTripOrderToTripOrder(Responses.TripOrder item)
		{
			if (item == null) return null;

			//init stops
			var stops = item.TripStops.Select(d => d.ConvertResponceTripStopToTripStop()).ToList();


			// The stops list above holds one mapped stop per response stop, in response order, and
			// a null entry there becomes a null stop. A missing DriverId becomes 0. An empty or
			// null TotalWeight becomes null, while "1234.5" becomes 1234.5 under any device
			// culture.
			var tripOrder = new TripOrder
				{
					Broker = item.Broker,
					CoDriver = item.CoDriver,
					CompanyName = item.CompanyName,
					CompanyId = item.CompanyId,
					Created = item.Created,
					CreatedBy = item.CreatedBy,
					Destination = item.Destination,
					DriverId = item.DriverId ?? default(int),
					EquipmentTypeId = item.EquipmentTypeId,
					Id = item.Id,
					LoadNumber = item.LoadNumber,
					Manager = item.Manager.ConvertResponceUserToDbUser(),
					ManagerId = item.ManagerId,
					Modified = item.Modified,
					ModifiedBy = item.ModifiedBy,
					Notes = item.Notes,
					Origin = item.Origin,
					Shipper = item.Shipper,
					ThirdPartyCompanyId = item.ThirdPartyCompanyId,
					ThirdPartyCompanyName = item.ThirdPartyCompany,
					ThirdPartyManagerId = item.ThirdPartyManagerId,
					ThirdPartyManagerName = item.ThirdPartyManager,
					TotalWeight = string.IsNullOrEmpty(item.TotalWeight) ? (float?)null : float.Parse(item.TotalWeight, CultureInfo.InvariantCulture),
					TrailerId = item.TrailerId,
					TripStatus = item.TripStatus,
					TripStops = stops,
					VechicleId = item.VehicleId,
				};

			return tripOrder;
		}

		/// <summary>
		/// Copies only the first name, last name and id into the database user. Every other field
		/// keeps its default.
		/// </summary>
		public static DbUser ConvertResponceUserToDbUser(this User item)
		{
			if (item == null) return null;
			var user = new DbUser
				{
					FirstName = item.FirstName,
					LastName = item.LastName,
					Id = item.UserId
				};
			return user;
		}

		/// <summary>
		/// Stop action and stop type are stored as their underlying int values. StopWeight follows
		/// the same empty-to-null rule and invariant parsing as TotalWeight.
		/// </summary>
		public static TripStop ConvertResponceTripStopToTripStop(this Responses.TripStop item)
		{
			if (item == null) return null;
			var stop = new TripStop
			{
				Arrival = item.Arrival,
				ContactName = item.ContactName,
				ContactPhone = item.ContactPhone,
				Created = item.Created,
				CreatedBy = item.CreatedBy,
				CreatedUser = item.CreatedUser.ConvertResponceUserToUserItem(),
				Departure = item.Departure,
				Id = item.Id,
				Notes = item.Notes,
				PoiId = item.PoiId,
				PointOfInterest = item.PointOfInterest.ConvertResponcePoiInfoToPoi(),
				Sequence = item.Sequence,
				StopAction = (int)item.StopAction,
				StopType = (int)item.StopType,
				StopWeight = string.IsNullOrEmpty(item.StopWeight) ? (float?)null : float.Parse(item.StopWeight, CultureInfo.InvariantCulture),
				TripId = item.TripId,
				Modified = item.Modified,
				ModifiedBy = item.ModifiedBy

			};
			return stop;
		}

		/// <summary>
		/// Same fields as the database-user mapper, but the id goes into UserId. Stops use this one
		/// for their creator.
		/// </summary>
		public static UserItem ConvertResponceUserToUserItem(this User item)
		{
			if (item == null) return null;
			var user = new UserItem
			{
				FirstName = item.FirstName,
				LastName = item.LastName,
				UserId = item.UserId
			};
			return user;
		}

		/// <summary>
		/// Private, so only the stop mapper uses it. It copies address, coordinates and fence
		/// coordinates field for field.
		/// </summary>
		private static POI ConvertResponcePoiInfoToPoi(this PoiInfo item)
		{
			if (item == null) return null;
			var poi = new POI
			{
				Address1 = item.Address1,
				AddressLat = item.AddressLat,
				AddressLong = item.AddressLong,
				City = item.City,
				Country = item.Country,
				FenceLat = item.FenceLat,
				FenceLong = item.FenceLong,
				Id = item.Id,
				Name = item.Name,
				PostalCode = item.PostalCode,
				State = item.State
			};
			return poi;
		}

		/// <summary>
		/// Assigns the response's Dvirs, Headers and Logs to the matching LogsData properties as
		/// they are.
		/// </summary>
		public static LogsData ConvertResponceLogsToLogsData(this DataContracts.Responses.Log item)
		{
			if (item == null) return null;
            var logsData = new LogsData()
	            {
		            Dvirs = item.Dvirs,
		            Headers = item.Headers,
		            Logs = item.Logs
	            };
	      
			return logsData;
		}
	}
}
