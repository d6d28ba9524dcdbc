/*
 * Fetches and submits DVIR records through the driver web service. It maps between the app's
 * VehicleInspection DTO and the web request type of the same name. Fetching turns any failure into
 * ErrorOnGetDvirException, while submitting logs failures and reports false.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Utility.Extensions;
using VehicleInspection = TELLALIX.Mobile.Core.Entities.DTO.VehicleInspection;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public class DvirService : IDvirService
    {
        private readonly IDriverContract _driverContract;

        public DvirService(IDriverContract driverContract)
        {
            _driverContract = driverContract;
        }

        public VehicleInspection GetDvir(int id, DateTime date, string token)
        {
            try
            {
                // The fetch request reuses the inspection contract with only id, date and token
                // set.
                var request = new TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.VehicleInspection {Id = id, Date = date, Token = token};
                var serverDvir = _driverContract.GetDvir(request);
                // Only the listed fields are copied from the server's record into the app DTO; a
                // null reply fails on the first read and is wrapped below.
                var dvir = new VehicleInspection
                {
                    Date = serverDvir.Date,
                    DriverId = serverDvir.DriverId,
                    Id = serverDvir.Id,
                    Remarks = serverDvir.Remarks,
                    TrailerDefects = serverDvir.TrailerDefects,
                    TrailerNumber = serverDvir.TrailerNumber,
                    VehicleDefects = serverDvir.VehicleDefects,
                    VehicleNumber = serverDvir.VehicleNumber,
                    City = serverDvir.City,
                    State = serverDvir.State
                };
                return dvir;
            }
            catch (Exception e)
            {
                // The cause is kept as inner exception, and this path does not log it.
                throw new ErrorOnGetDvirException(e);
            }
        }

        public bool SetDvir(VehicleInspection dvir, int driverId, string token)
        {
            try
            {
                // Driver id and token come from the arguments and not from the DVIR object; the
                // other fields are copied across.
                var request = new TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.VehicleInspection
                {
                    Id = dvir.Id,
                    VehicleNumber = dvir.VehicleNumber,
                    TrailerNumber = dvir.TrailerNumber,
                    Date = dvir.Date,
                    VehicleDefects = dvir.VehicleDefects,
                    TrailerDefects = dvir.TrailerDefects,
                    Remarks = dvir.Remarks,
                    Token = token,
                    DriverId = driverId,
                    City = dvir.City,
                    State = dvir.State
                };
                var result = _driverContract.AddDvir(request);
                return result;
            }
            catch (Exception e)
            {
                // Any failure, including a null dvir argument, is logged and gives false.
                e.Log();
                return false;
            }
        }
    }
}
