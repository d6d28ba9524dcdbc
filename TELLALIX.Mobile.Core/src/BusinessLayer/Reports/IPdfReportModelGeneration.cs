/*
 * Builds PDF report models for a set of dates.
 */
using System;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
    public interface IPdfReportModelGeneration
    {
        IEnumerable<PdfReportModel> CreateModel(IEnumerable<DateTime> dates);
    }
}
