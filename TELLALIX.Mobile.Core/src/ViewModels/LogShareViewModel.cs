/*
 * Drives the screen where the user picks days whose logs become a PDF or an emailed link. Init
 * fills a list of the last 15 days, plus the current log date if it falls outside them, and
 * preselects the log date. Dates, DatesCount and SelectedDates all read the Choosen flags of that
 * list. Generating a PDF first warns when any chosen day has an incomplete or unsigned header, and
 * offers to print anyway. It then builds the bytes with GeneratePdf or DoGetPdf, depending on
 * whether all dates lie within the cache window, saves them to a file and opens a viewer. The
 * email command requires a connection and at least one chosen day; it gets a link and subject and
 * hands them to the email screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Reports;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.ServiceLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ViewModels {
    public class LogShareViewModel : LogBaseViewModel, Analytics.IAnalytical {
        private readonly ILogSigning _logSigning;
        private readonly IFileService _fileService;
        private readonly IPdf _pdfReports;
        private readonly ICommand _generatePdfCommand;
        private readonly ICommand _getPdfEmailDataCommand;
        /// <summary>
        /// This stays null until FillDates runs, and DatesCount and SelectedDates dereference it,
        /// so those must not be read before Init.
        /// </summary>
        private List<DatesItem> _dates;

        #region ctors

        public LogShareViewModel(ILogSigning logSigning,
                                 ITimeZoneService timeZoneService,
                                 IPdf pdfReports,
                                 IFileService fileService,
                                 IEncryption encryption)
            : base(timeZoneService) {
            _logSigning = logSigning;
            _pdfReports = pdfReports;
            _fileService = fileService;
            _generatePdfCommand = new MvxCommand(DoGeneratePdfCommand);
            _getPdfEmailDataCommand = new MvxCommand(DoGetPdfEmailDataCommand);
        }

        #endregion

        public ICommand GeneratePdfCommand => _generatePdfCommand;

        public ICommand GetPdfEmailDataCommand => _getPdfEmailDataCommand;

        public string AnalyticEvent => "Multyselect print screen";

        #region properties

        /// <summary>
        /// Only replacing the whole list raises change notifications. Adding items or toggling
        /// Choosen on an item does not notify the view about DatesCount.
        /// </summary>
        public List<DatesItem> Dates {
            get { return _dates; }
            set {
                _dates = value;
                RaisePropertyChanged(() => Dates);
                RaisePropertyChanged(() => DatesCount);
            }
        }

        public int DatesCount {
            get {
                return _dates.Count(x => x.Choosen);
            }
        }

        /// <summary>
        /// A new list is built on every read, with the dates in list order (newest first, then any
        /// appended log date).
        /// </summary>
        public List<DateTime> SelectedDates {
            get {
                return _dates.Where(x => x.Choosen).Select(x => x.Date).ToList();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// FillDates runs after base.Init because it reads LogDateField to decide which day is
        /// preselected.
        /// </summary>
        public override void Init(string logDate = "") {
            base.Init(logDate);
            FillDates();
        }

        /// <summary>
        /// The connection check comes before the selection check. When both pass, the link and
        /// subject are returned through out parameters and forwarded to the email view model.
        /// </summary>
        private async void DoGetPdfEmailDataCommand() {
            if (await ToolsExtensions.IsInternetConnectionAvailableAsync()) {
                if (DatesCount > 0) {
                string link, subject;
                    _pdfReports.DoGetPdfLink(SelectedDates, out link, out subject);
                    this.DoShowViewModel<LogShareEmailViewModel>(new {
                        link = link,
                        subject = subject
                    });
                } else {
                    DialogServiceExtensions.ShowAlertWithOkBtn("Please choose at least one day to print/send log!",
                        "Nothing chosen");
                }
            } else {
                DialogServiceExtensions.ShowAlertWithOkBtn("Please, connect to some network.",
                    "No internet connection");
            }
        }

        /// <summary>
        /// Generate text and checkig it on filled.
        /// If its not fillec do show dialog,
        /// else do show PDF.
        /// </summary>
        private void DoGeneratePdfCommand() {
            try {
                if (DatesCount <= 0) {
                    DialogServiceExtensions.ShowAlertWithOkBtn("Please choose at least one day to print/send log!",
                        "Nothing chosen");
                    return;
                }
                // An empty message means every chosen day is complete and signed, so the PDF is
                // generated directly. Otherwise, choosing "Print" in the alert still generates it,
                // and "Cancel" does nothing.
                var notFilledMessage = NotFilledMessage();
                if (notFilledMessage != String.Empty) {
                    DialogServiceExtensions.ShowAlert(notFilledMessage, "Logs Are Not Complete",
                        "Print", "Cancel", () => {
                            DoGeneratePdf();
                            return true;
                        }, () => false, false);
                } else {
                    DoGeneratePdf();
                }
            } catch (Exception e) {
                e.Log();
            }
        }

        /// <summary>
        /// Do calling of pdf generation.
        /// If've got errors - alert a user about the.
        /// else - shoe PDF for a user.
        /// </summary>
        private async void DoGeneratePdf() {
            try {
                // GeneratePdf runs behind a preloader. When it reports errors, only the first
                // error message is shown and nothing is saved.
                var result = await DialogServiceExtensions.ShowPreloaderAsync(GeneratePdf);
                if (result.HasErrors) {
                    DialogServiceExtensions.ShowAlertWithOkBtn(result.Errors.First().Message, "PDF Log Error");
                    return;
                }
                // Every PDF is saved under the fixed name "DriverLog.pdf", and the returned path
                // is passed to the viewer as fileName.
                var fileSource = _fileService.SavePdf(result.Entity, "DriverLog.pdf");
                this.DoShowViewModel<OpenPdfViewModel>(new { fileName = fileSource });
            } catch (Exception e) {
                e.Log();
            }
        }

        private Result<byte[]> GeneratePdf() {
            var userNow = TimeZoneService.GetLoggedUserNow();
            var limitDate = TimeZoneService.GetCacheLimitDate();
            var dates = SelectedDates;
            // GeneratePdf is used only when every selected date is not after the user's current
            // time and is strictly after the cache limit date; otherwise DoGetPdf is used. For
            // example, if the limit is ten days back and a day twelve days back is selected, the
            // whole set goes to DoGetPdf.
            var result = dates.All(x => x <= userNow && x > limitDate)
                ? _pdfReports.GeneratePdf(dates)
                : _pdfReports.DoGetPdf(dates);
            return result;
        }

        /// <summary>
        /// Fill today and the previous 14 days, plus the log date if it is not among them.
        /// </summary>
        private void FillDates() {
            // "Today" is taken in the logged user's time zone, so the 15-day window follows the
            // user's calendar day.
            var dayInUserTimeZone = TimeZoneService.GetLoggedUserNow();
            var today = dayInUserTimeZone.Date;
            Dates = new List<DatesItem>();
            var logDateField = LogDateField.Date;
            // At i = 0 the entry is today, and at i = 14 it is fourteen days earlier. An entry is
            // preselected when its day equals the log date.
            for (var i = 0; i < 15; i++) {
                Dates.Add(new DatesItem {
                    Date = today.AddDays(-i),
                    Choosen = (today.AddDays(-i)).Date == logDateField
                });
            }
            // A log date outside the window is appended at the end, already chosen, carrying
            // LogDateField's full value rather than only its date part.
            if (Dates.FirstOrDefault(x => x.Date.Date == logDateField) == null) {
                Dates.Add(new DatesItem {
                    Date = LogDateField,
                    Choosen = true
                });
            }
        }

        /// <summary>
        /// If there are any not filled or not signed logs - 
        /// return formated string for user how need to fill.
        /// </summary>
        private string NotFilledMessage() {
            var chosenDates = Dates.Where(x => x.Choosen).Select(x => x.Date);
            var notFilledItems = _logSigning.CheckHeaderSignatureFilled(chosenDates).ToArray();
            if (notFilledItems == null) {
                return string.Empty;
            }
            var message = string.Empty;
            // Days with empty headers are listed first, sorted by date, each on its own MM/dd/yyyy
            // line. Unsigned days follow under their own heading. When neither group has entries,
            // the message stays empty and the caller skips the warning.
            var emptyHeaders = notFilledItems.Where(x => x.EmptyHeader == HeaderState.Empty).OrderBy(x => x.Date);
            if (emptyHeaders.Any()) {
                message += "There are logs with incomplete headers:\n";
                message = emptyHeaders.Aggregate(message, (current, notFilledDates)
                    => current + (notFilledDates.Date.ToString("MM/dd/yyyy") + "\n"));
            }
            var notSigned = notFilledItems.Where(x => x.EmptyHeader == HeaderState.NotSigned).OrderBy(x => x.Date);
            if (notSigned.Any()) {
                message += "\nThe are logs which are not signed:\n";
                message = notSigned.Aggregate(message, (current, notFilledDates)
                    => current + (notFilledDates.Date.ToString("MM/dd/yyyy") + "\n"));
            }
            return message;
        }

        #endregion
    }
}
