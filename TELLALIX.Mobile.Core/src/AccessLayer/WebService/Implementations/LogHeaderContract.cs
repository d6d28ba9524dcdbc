/*
 * Web service client for daily log headers on EntityServiceBase, mapping between the DTO
 * DailyLogHeader and the LogHeader contract: responses are converted with ToDto and outgoing
 * headers are copied field by field into a new LogHeader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class LogHeaderContract : EntityServiceBase<DailyLogHeader, LogHeaderIndexResponse, LogHeaderResponse>, ILogHeaderContract
	{
		public LogHeaderContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.LogHeaders;

		protected override IList<DailyLogHeader> GetList(LogHeaderIndexResponse indexResponse)
		{
			// Each header in the response is converted, giving a new list rather than the
			// response's own.
			return indexResponse.LogHeaders.Select(x => x.ToDto()).ToList();
		}

		protected override DailyLogHeader GetItem(LogHeaderResponse response)
		{
			return response.LogHeader.ToDto();
		}

		/// <summary>
		/// Copies each listed field one to one with no change of type or value; a field left out of
		/// this list is sent at its default. OdemeterStart keeps that spelling on both sides.
		/// </summary>
		protected override LogHeaderResponse WrapObject(DailyLogHeader item)
		{
			return new LogHeaderResponse
			{
				LogHeader = new LogHeader
				{
					Id = item.Id,
					Date = item.Date,
					Guid = item.Guid,
					CarrierHQAddress = item.CarrierHQAddress,
					CarrierName = item.CarrierName,
					CoDriver = item.CoDriver,
					CreatedBy = item.CreatedBy,
					Created = item.Created,
					DriverId = item.DriverId,
					DriverMiles = item.DriverMiles,
					DutyCyclesId = item.DutyCyclesId,
					FleetDriverId = item.FleetDriverId,
					IsSigned = item.IsSigned,
					Modified = item.Modified,
					ModifiedBy = item.ModifiedBy,
					Notes = item.Notes,
					OdemeterStart = item.OdemeterStart,
					OdometerEnd = item.OdometerEnd,
					ShippingNumber = item.ShippingNumber,
					TeamMiles = item.TeamMiles,
					TimeZoneId = item.TimeZoneId,
					TrailerId = item.TrailerId,
					TrailerNumber = item.TrailerNumber,
					TripId = item.TripId,
					VehicleId = item.VehicleId,
					VehicleNumber = item.VehicleNumber
				}
			};
		}

		/// <summary>
		/// GetLogHeaders forwards its range and since time unchanged to IndexBetween.
		/// </summary>
		public IList<DailyLogHeader> GetLogHeaders(DateTime? beginDate, DateTime? endDate, DateTime? since)
		{
			return IndexBetween(beginDate, endDate, since);
		}
	}
}
