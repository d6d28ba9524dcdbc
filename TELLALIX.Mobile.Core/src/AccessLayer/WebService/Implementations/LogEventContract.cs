/*
 * Web service client for log events on EntityServiceBase. Unlike the clients that send their DTOs
 * directly, it converts between the DTO LogEvent and the response contract LogEvent: reads go
 * through ToDto, and writes copy each field by hand into a new contract object, turning the Status
 * enum into its int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.Convertor;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;
using LogEvent = TELLALIX.Mobile.Core.Entities.DTO.LogEvent;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class LogEventContract : EntityServiceBase<LogEvent, LogEventIndexResponse, LogEventResponse>, ILogEventContract
	{
		public LogEventContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.LogEvents;

		protected override IList<LogEvent> GetList(LogEventIndexResponse indexResponse)
		{
			// The result is a new list of converted items, not the response's own list.
			return indexResponse.LogEvents.Select(x => x.ToDto()).ToList();
		}

		protected override LogEvent GetItem(LogEventResponse response)
		{
			return response.LogEvent.ToDto();
		}

		/// <summary>
		/// Only the fields listed here are sent; a field added to both types but not copied here
		/// stays at its default in the request.
		/// </summary>
		protected override LogEventResponse WrapObject(LogEvent item)
		{
			return new LogEventResponse
			{
				LogEvent = new DataContracts.Responses.LogEvent
				{
					City = item.City,
					CountryId = item.CountryId,
					Created = item.Created,
					CreatedBy = item.CreatedBy,
					DailyLogHeaderId = item.DailyLogHeaderId,
					Guid = item.Guid,
					Id = item.Id,
					Lat = item.Lat,
					Long = item.Long,
					Accuracy = item.Accuracy,
					Modified = item.Modified,
					ModifiedBy = item.ModifiedBy,
					Notes = item.Notes,
					Started = item.Started,
					StateId = item.StateId,
					State = item.State,
					Status = (int)item.Status
				}
			};
		}

		/// <summary>
		/// allAfter defaults to null and is passed as the since value of IndexBetween.
		/// </summary>
		public IList<LogEvent> GetLogEvents(DateTime? beginDate, DateTime? endDate, DateTime? allAfter = default(DateTime?))
		{
			return IndexBetween(beginDate, endDate, allAfter);
		}
	}
}
