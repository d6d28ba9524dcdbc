/*
 * Gathers what one PDF report needs: the day's log model, a Dvir record, the driver's display id
 * and name, signature bytes, a time zone stored as an int, and a recap table.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
    using System;

    using TELLALIX.Mobile.Core.Entities.Enums;

    public class PdfReportModel
    {
        #region public

        public PdfLogModel PdfLog { get; set; }

        public Dvir Dvir { get; set; }

        public string DriverDisplayId { get; set; }

        public string DriverName { get; set; }

        public byte[] Signature { get; set; }

        public int TimeZone { get; set; }

        public RecapTableOnly Recap { get; set; }

        #endregion
    }
}
