/*
 * Bundles one date with its DriverStatuses entries and the daily log header DTO.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    public class DriverLog
    {
        public DateTime Date { get; set; }

        public IEnumerable<DriverStatuses> DriverStatuses { get; set; }

        public DailyLogHeader LogHeader { get; set; }
    }
}
