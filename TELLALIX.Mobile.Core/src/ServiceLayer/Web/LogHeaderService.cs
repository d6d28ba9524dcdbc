/*
 * Moves daily log headers, signatures and PDF exports between the app and the driver web contract.
 * Each method builds a request carrying the driver id and token, calls the contract and returns
 * its result. GetPdfLink, however, builds an encrypted URL locally and calls no service.
 * GetLogHeader reads the local header store first and asks the server only when no local header
 * exists for that driver and day. Failures are caught and turned into null or false, except where
 * ConfirmLog converts a bad-request response into a CannotSignLogForCurrentDayException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
	public class LogHeaderService : ILogHeaderService
	{
		private readonly IDriverContract _driverContract;
		private readonly IUserDataAccess _userDataAccess;
		private readonly ILogHeaderSyncService _logHeaderSync;
		private readonly ILogHeaderDataAccess _logHeaderDataAccess;

		public LogHeaderService(IDriverContract driverContract, IUserDataAccess userDataAccess, ILogHeaderSyncService logHeaderSync, ILogHeaderDataAccess logHeaderDataAccess)
		{
			_driverContract = driverContract;
			_userDataAccess = userDataAccess;
			_logHeaderSync = logHeaderSync;
			_logHeaderDataAccess = logHeaderDataAccess;
		}

		/// <summary>
		/// Returns the stored header as a DTO when one exists, otherwise the server's header mapped
		/// field by field. Returns null on any failure.
		/// </summary>
		public DailyLogHeader GetLogHeader(int userId, DateTime date, string token)
		{
			try
			{
				var request = new DriverLogHeader
				{
					DriverId = userId,
					Date = date,
					Token = token
				};

				// Matches the stored date against only the day part of the requested date, so a
				// time of day in the argument does not prevent a match.
				var header = _logHeaderDataAccess.SelectWhere(x => x.Date == date.Date && x.DriverId == userId).FirstOrDefault();
				if (header == null)
				{
					var serverHeader = _driverContract.GetLogHeaderByDate(request);
					return new DailyLogHeader
					{
						CarrierHQAddress = serverHeader.CarrierHqAddress,
						CarrierName = serverHeader.CarrierName,
						CoDriver = serverHeader.CoDriver,
						Date = serverHeader.Date,
						DriverId = serverHeader.DriverId,
						DutyCyclesId = serverHeader.DutyCyclesId,
						FleetDriverId = serverHeader.FleetDriverId,
						Id = serverHeader.Id,
						Notes = serverHeader.Notes,
						OdemeterStart = serverHeader.OdometerStart,
						OdometerEnd = serverHeader.OdometerEnd,
						ShippingNumber = serverHeader.ShippingNumber,
						TrailerId = serverHeader.TrailerId,
						TrailerNumber = serverHeader.TrailerNumber,
						TripId = serverHeader.TripId,
						VehicleId = serverHeader.VehicleId,
						VehicleNumber = serverHeader.VehicleNumber,
						TeamMiles = serverHeader.TeamMiles
					};
				}
				return header.ToDto();
			}
			catch (HttpStatusResponseNotOkException exception)
			{
				// A status code of 0 returns null without logging; any other HTTP status is logged
				// first.
				if (exception.StatusCode == 0)
					return null;

				exception.Log();
				return null;
			}
			catch (Exception exception)
			{
				exception.Log();
				return null;
			}
		}

		/// <summary>
		/// The driver's name comes from the local user table, so the driver must be stored locally.
		/// Any exception, including a missing local user, is logged and gives false.
		/// </summary>
		public bool SetLogHeader(DailyLogHeader header, string token)
		{
			try
			{
				var user = _userDataAccess.Select(header.DriverId);
				var dtoUser = new User { FirstName = user.FirstName, LastName = user.LastName, UserId = user.Id };
				var driverLogHeader = new DriverLogHeader
				{
					Id = header.Id,
					DriverId = header.DriverId,
					CoDriver = header.CoDriver,
					Date = header.Date,
					OdometerStart = header.OdemeterStart,
					OdometerEnd = header.OdometerEnd,
					VehicleNumber = header.VehicleNumber,
					TrailerNumber = header.TrailerNumber,
					CarrierName = header.CarrierName,
					CarrierHqAddress = header.CarrierHQAddress,
					ShippingNumber = header.ShippingNumber,
					FleetDriverId = header.FleetDriverId,
					Notes = header.Notes,
					TeamMiles = header.TeamMiles,
					Token = token,
					Driver = dtoUser
				};

				var result = _driverContract.AddOrEditLogHeader(driverLogHeader);

				return result;
			}
			catch (Exception exception)
			{
				exception.Log();
				return false;
			}
		}

		public byte[] GetSignature(int userId, string token)
		{
			try
			{
				var request = new UserIdentityAndTimeZone
				{
					DriverId = userId,
					Token = token,
				};

				var result = _driverContract.GetSignature(request);
				return result;
			}
			catch (Exception exception)
			{
				exception.Log();
				return null;
			}
		}

		public byte[] GetPdf(int userId, IEnumerable<DateTime> dates, string token)
		{
			try
			{
				// Each date is formatted as MM/dd/yyyy using the configured culture and the dates
				// are joined with commas, so two dates become one string holding two values
				// separated by a single comma.
				var dateList = dates.Select(x => x.ToString(format: "MM/dd/yyyy", provider: Config.CultureInfo)).ToList();
				var datesString = string.Join(",", dateList);
				var request = new AccessLayer.WebService.DataContracts.Requests.DriverLog
				{
					DriverId = userId,
					Token = token,
					Dates = datesString
				};

				var result = _driverContract.GetPdf(request);
				return result;
			}
			catch (Exception exception)
			{
				exception.Log();
				return null;
			}
		}

		public ReadytoConfirmLog CheckReadytoConfirmLog(DateTime date, int driverId, string token)
		{
			try
			{
				var request = new DriverLogHeader
				{
					DriverId = driverId,
					Date = date,
					Token = token
				};

				// A light log-header sync runs before the server is asked whether the header and
				// signature exist. If the sync throws, the server is not queried and null is
				// returned.
				_logHeaderSync.PerformLightSync();

				var result = _driverContract.IsSignatureExist(request);
				var driverSigature = new ReadytoConfirmLog
				{
					Header = result.Header,
					Signature = result.Signature
				};

				return driverSigature;
			}
			catch (Exception exception)
			{
				exception.Log();
				return null;
			}
		}

		public bool ConfirmLog(bool isSigned, DateTime date, int driverId, string token)
		{
			try
			{
				var request = new DriverSignHeader
				{
					DriverId = driverId,
					IsSigned = isSigned,
					Date = date,
					Token = token
				};

				var result = _driverContract.SignHeader(request);
				return result;
			}
			catch (HttpStatusResponseNotOkException exception)
			{
				// A response whose message contains "bad request", in any letter case, is raised
				// as CannotSignLogForCurrentDayException. Other HTTP failures return false without
				// being logged.
				if (exception.Message.ToUpperInvariant().Contains(value: "BAD REQUEST"))
				{
					throw new CannotSignLogForCurrentDayException();
				}

				return false;
			}
			catch (Exception exception)
			{
				exception.Log();
				return false;
			}
		}

		public bool SendSignature(int userId, string token, byte[] signature, string path)
		{
			try
			{
				var result = _driverContract.SendSignature(userId, token, signature, path);
				return result;
			}
			catch (Exception exception)
			{
				exception.Log();
				return false;
			}
		}

		/// <summary>
		/// Makes no network call and catches nothing. The comma-joined date string and the user id
		/// are each passed through DesEncrypt and appended to the site URL as query values, with
		/// Encrypted=true.
		/// </summary>
		public string GetPdfLink(int userId, List<DateTime> dates, IEncryption encryption)
		{
			var dateList = dates.Select(x => x.ToString(format: "MM/dd/yyyy", provider: Config.CultureInfo)).ToList();
			var datesString = string.Join(",", dateList);
			var siteUrl = Settings.SiteUrl;
			var result = $"{siteUrl}Log/ExportToPDF?Date={encryption.DesEncrypt(datesString)}&DriverId={encryption.DesEncrypt(Convert.ToString(userId))}&Encrypted=true";

			return result;
		}
	}
}
