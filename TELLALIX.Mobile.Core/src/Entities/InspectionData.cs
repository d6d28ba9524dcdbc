/*
 * Collects one day's driver, vehicle, trailer, company and shipping details, together with the
 * DriverStatuses entries. Miles and ids are held as strings, the time zone as a string, and the
 * signature as raw bytes.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    public class InspectionData
    {
        public DateTime Date { get; set; }

        public string UserTimezone { get; set; }

        public string DriverName { get; set; }

        public string DriverMiles { get; set; }

        public string TeamMiles { get; set; }

        public string VehicleNumber { get; set; }

        public string TrailerNumber { get; set; }

        public string DriverId { get; set; }

        public string Company { get; set; }

        public string CoDriverName { get; set; }

        public string MainAddress { get; set; }

        public string ShippingDocument { get; set; }

        public byte[] Signature { get; set; }

        public IEnumerable<DriverStatuses> DriverStatuses { get; set; }
    }
}
