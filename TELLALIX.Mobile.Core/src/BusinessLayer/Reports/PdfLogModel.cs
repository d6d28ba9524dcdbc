/*
 * Bundles one day's log data for a PDF report: the date, the status entries, an int array of logs
 * to print, and the daily log header. The alias pins DailyLogHeader to the DB entity while both
 * the DB and DTO namespaces are imported.
 */
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using DailyLogHeader = TELLALIX.Mobile.Core.Entities.DB.DailyLogHeader;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
    #region using

    using System;
    using System.Collections.Generic;

    #endregion

    public class PdfLogModel
    {
        #region public
        public DateTime Date { get; set; }

        public int[] LogsForPdf { get; set; }
        public IEnumerable<DriverStatuses> Logs { get; set; }
        public DailyLogHeader Header { get; set; }
        #endregion
    }
}
