/*
 * Reads and saves VehicleInspection data, keeping a local database copy alongside a web service.
 * Read takes dates after the cache limit from the local table and earlier ones from the service.
 * Save always sends to the service first, then adds or updates the local row for that driver and
 * day, with NeedSync recording whether the send failed.
 */
using System;
using System.Linq;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using ServiceDvir = TELLALIX.Mobile.Core.ServiceLayer.Web.IDvirService;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public class DvirDataLayer : BaseDataLayer, IDvirDataLayer
    {
        private readonly ITimeZoneService _timeZoneService;
        private readonly IDvirService _dvirDataBaseService;
        private readonly ServiceDvir _dvirWebService;

        public DvirDataLayer(ITimeZoneService timeZoneService, IDvirService dvirDataBaseService, ServiceDvir dvirWebService)
        {
            _timeZoneService = timeZoneService;
            _dvirDataBaseService = dvirDataBaseService;
            _dvirWebService = dvirWebService;
        }

        public VehicleInspection Read(DateTime logDate, User loggedUser)
        {
            // Dropping the time of day makes the cache-limit test and the local match work per
            // calendar day.
            logDate = logDate.Date;
            VehicleInspection inspection;
            var cacheLimitDate = _timeZoneService.GetCacheLimitDate();
            if (logDate > cacheLimitDate)
            {
                var localDvir = _dvirDataBaseService.GetAll().FirstOrDefault(x => x.Date.Date == logDate.Date && x.DriverId == loggedUser.Id);
                // Id -1 marks that no local record exists for that driver and day, so the caller
                // receives an object rather than null.
                inspection = localDvir == null ? new VehicleInspection
                {
                    Id = -1
                } : new VehicleInspection
                {
                    Date = localDvir.Date,
                    DriverId = localDvir.DriverId,
                    Id = localDvir.Id,
                    Remarks = localDvir.Remarks,
                    TrailerDefects = localDvir.TrailerDefects,
                    TrailerNumber = localDvir.TrailerNumber,
                    VehicleDefects = localDvir.VehicleDefects,
                    VehicleNumber = localDvir.VehicleNumber,
                    City = localDvir.City,
                    State = localDvir.State,
                };
            }
            else
            {
                // Earlier dates come only from the service, and its result is returned unchanged.
                inspection = _dvirWebService.GetDvir(loggedUser.Id, logDate, loggedUser.Token);
            }
          
            return inspection;
        }

        public void Save(VehicleInspection dvir, User loggedUser)
        {
            var logDate = dvir.Date.Date;
            var localDvir = new Dvir
            {
                Date = logDate,
                DriverId = dvir.DriverId,
                VehicleNumber = dvir.VehicleNumber,
                TrailerNumber = dvir.TrailerNumber,
                VehicleDefects = dvir.VehicleDefects,
                TrailerDefects = dvir.TrailerDefects,
                Remarks = dvir.Remarks,
                Id = dvir.Id,
                City = dvir.City,
                State = dvir.State,
            };
             
            // The send's result only sets NeedSync, so a failed send still writes the local row,
            // flagged with NeedSync true.
            var webResult = _dvirWebService.SetDvir(dvir, loggedUser.Id, loggedUser.Token);
            localDvir.NeedSync = !webResult;
          
            //Check if there is an existing dvir in local database
            var dvirs = _dvirDataBaseService.GetAll();
            // Rows are matched on loggedUser.Id, while the saved row carries dvir.DriverId. On a
            // match, the existing row's Id replaces dvir.Id so that the update hits that row;
            // otherwise the row is added with dvir.Id.
            var existingDvir = dvirs.FirstOrDefault(x => x.Date.Date == logDate && x.DriverId == loggedUser.Id);
            if (existingDvir == null)
            {
                _dvirDataBaseService.Add(localDvir);
            }
            else
            {
                localDvir.Id = existingDvir.Id;
                _dvirDataBaseService.Update(localDvir);
            }
        }
    }
}
