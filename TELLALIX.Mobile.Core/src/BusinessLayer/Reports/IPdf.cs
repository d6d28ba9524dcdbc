/*
 * Produces PDF reports for a set of dates as a Result of bytes, and gets a PDF link with a subject
 * through out parameters.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.ServiceLayer;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
    public interface IPdf
    {
        Result<byte[]> DoGetPdf(IEnumerable<DateTime> dates);

        Result<byte[]> GeneratePdf(IEnumerable<DateTime> dates);

        void DoGetPdfLink(IEnumerable<DateTime> dates, out string link, out string subject);
    }
}
