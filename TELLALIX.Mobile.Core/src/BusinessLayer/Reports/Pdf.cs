/*
 * Provides HOS log PDFs for a set of dates in three ways: fetching one from the web log header
 * service, building one on the device, or getting a link to one. DoGetPdf and DoGetPdfLink pass
 * the logged user's id to the web service. GeneratePdf turns the dates into a report model and has
 * the platform generator print it. Both PDF methods catch every exception and return a failed
 * Result, while DoGetPdfLink lets exceptions propagate.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.ServiceLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
    public class Pdf : IPdf
    {
        private readonly IPdfGenerator _pdfGenerator;
        private readonly IPdfReportModelGeneration _pdfReportHelper;
        private readonly ILoggedUser _loggedUser;
        private readonly ILogHeaderService _logHeaderWebService;
        private readonly IEncryption _encryption;

        #region CTOR

        public Pdf(IPdfGenerator pdfGenerator, IPdfReportModelGeneration pdfReportHelper, ILoggedUser loggedUser, ILogHeaderService logHeaderWebService , IEncryption encryption)
        {
            _pdfGenerator = pdfGenerator;
            _pdfReportHelper = pdfReportHelper;
            _loggedUser = loggedUser;
            _logHeaderWebService = logHeaderWebService;
            _encryption = encryption;
        }

        #endregion CTOR

        #region PDF

        public Result<byte[]> DoGetPdf(IEnumerable<DateTime> dates)
        {
            try
            {
                var loggedUser = _loggedUser.User;
                // Any failure, a missing logged user included, is logged with context and returned
                // as a failed Result rather than thrown.
                var pdfBytes = _logHeaderWebService.GetPdf(loggedUser.Id, dates, loggedUser.Token);
                return Result<byte[]>.Ok(pdfBytes);
            }
            catch (Exception ex)
            {
                ex.LogWithContext("Failed to retrieve existing log PDF");
                return Result<byte[]>.Fail("Failed to retrieve existing log PDF");
            }
        }

        public Result<byte[]> GeneratePdf(IEnumerable<DateTime> dates)
        {
            try
            {
                var pdfModel = _pdfReportHelper.CreateModel(dates);
                var result = _pdfGenerator.PrintPdf(pdfModel);
                // The generator's Result is returned as is, so a failure it reports passes through
                // unchanged.
                return result;
            }
            catch (Exception ex)
            {
                ex.Log();
                return Result<byte[]>.Fail("An error occurred while generating log PDF");
            }
        }

        public void DoGetPdfLink(IEnumerable<DateTime> dates, out string link, out string subject)
        {
            // The dates are copied into a List first, so the sequence is enumerated once here; the
            // subject is always fixed.
            link = _logHeaderWebService.GetPdfLink(_loggedUser.User.Id, new List<DateTime>(dates), _encryption);
            subject = "HOS Log";
        }

        #endregion PDF
    }
}
