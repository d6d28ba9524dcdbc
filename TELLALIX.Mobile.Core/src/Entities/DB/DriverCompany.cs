/*
 * Database row linking a driver to a company, with optional begin and end dates.
 */
using SQLite.Net.Attributes;
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class DriverCompany : BaseEntity
    {
        public Int32 DriverId { get; set; }

        public Int32 CompanyId { get; set; }

        public DateTime? BeginDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
