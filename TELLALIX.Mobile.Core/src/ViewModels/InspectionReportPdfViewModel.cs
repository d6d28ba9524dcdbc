/*
 * Produces an inspection PDF covering today and the preceding InspectionDaysCount days in the
 * user's time zone, then opens it. GenerateReport overrides the base report hook. On its first
 * successful call it builds the date list and asks IPdf for the document. It saves the document as
 * InspectionLog.pdf and caches the returned path, so later calls skip generation and reopen that
 * file. A generation error shows an alert whose dismissal runs DoneCommand.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ServiceLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using Cirrious.CrossCore.DependencyInjection;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Reports;

namespace TELLALIX.Mobile.Core.ViewModels
{
    using System.Diagnostics.CodeAnalysis;
    using JetBrains.Annotations;
    using ViewModels.Analytics;
    using Cirrious.MvvmCross.Plugins.File;

    public class InspectionReportPdfViewModel : InspectionReportBaseViewModel
    {
        private readonly IPdf _pdfReports;
        private readonly ITimeZoneService _timeZoneService;
        private readonly IFileService _fileService;
        private bool _isStarted;
        private string _generatedReportFilename;

        public InspectionReportPdfViewModel(IPdf pdfReports, ITimeZoneService timeZoneService, ILoggedUser loggedUser,
            IFileService fileService)
            : base(loggedUser)
        {
            _timeZoneService = timeZoneService;
            _pdfReports = pdfReports;
            _fileService = fileService;
        }

        #region IAnalytical

        public string AnalyticEvent => "Inspection Mode Pdf";

        #endregion

        public bool IsStarted
        {
            get { return _isStarted; }
            // The setter raises no change notification.
            set { _isStarted = value; }
        }

        public string GeneratedReportFilename
        {
            get { return _generatedReportFilename; }
            set { _generatedReportFilename = value; }
        }

        protected override void GenerateReport()
        {
            // A cached filename means the PDF was already built, so the code goes straight to
            // opening it.
            if (string.IsNullOrEmpty(_generatedReportFilename))
            {
                var endDate = _timeZoneService.GetLoggedUserNow().Date;

                var daysCount = InspectionDaysCount;
                // The list is newest first. With daysCount 3 it holds the end date and the three
                // days before it, four dates in all.
                var dateList = new List<DateTime>(daysCount + 1) { endDate };
                for (var i = 1; i <= daysCount; i++)
                {
                    var date = endDate.AddDays(-i);
                    if (!dateList.Contains(date))
                    {
                        dateList.Add(date);
                    }
                }

                var result = _pdfReports.GeneratePdf(dateList);
                if (result.HasErrors)
                {
                    // Only the first error's message is shown to the user.
                    var message = result.Errors.First().Message;
                    DialogServiceExtensions.ShowAlert(message, "PDF Log Error", "OK", () =>
                    {
                        DoneCommand.Execute(null);
                        return true;
                    });
                    // No filename is cached on failure, so a later call generates the PDF again.
                    return;
                }

                _generatedReportFilename = _fileService.SavePdf(result.Entity, "InspectionLog.pdf");
            }

            this.DoShowViewModel<OpenPdfViewModel>(new FileNavigation(_generatedReportFilename));
        }

        public override void Init(string daysCount = "")
        {
            base.Init(daysCount);
            // Set after the base initialisation has run.
            _isStarted = true;
        }
    }
}
