/*
 * Stores one Dvir row: the driver, optional vehicle and trailer ids, separate defects, notes and
 * unit numbers for vehicle and trailer, and the report's date, remarks, city and state.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class Dvir : BaseEntityWithModifyAndCreatedStamps
    {
        public int DriverId { get; set; }
        public int? VehicleId { get; set; }
        public int? TrailerId { get; set; }
        public string VehicleDefects { get; set; }
        public string TrailerDefects { get; set; }
        public string VehicleNotes { get; set; }
        public string TrailerNotes { get; set; }
        public string DefectType { get; set; }
        public string VehicleNumber { get; set; }
        public string TrailerNumber { get; set; }

        public DateTime Date { get; set; }
        public string Remarks { get; set; }
        public string City { get; set; }
        public string State { get; set; }
    }
}
