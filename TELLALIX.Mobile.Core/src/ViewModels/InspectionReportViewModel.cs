/*
 * Builds a per-day inspection report for a range of recent days ending on the logged user's
 * current date, and lets the view page through it one day at a time. Init fixes the two range
 * bounds from the time zone service. GenerateReport, once per instance, expands the bounds into a
 * list of dates, fetches data for them from IInspection and stores it newest first. A single index
 * into that list selects the shown day, and the next and previous commands and button flags all
 * step or test that index through MoveToInspectionData and CanMoveToInspectionData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Reports;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class InspectionReportViewModel : InspectionReportBaseViewModel
    {
        private const int Seed = 1;
        /// <summary>
        /// Holds the fetched days sorted by date, newest first; GenerateReport fills it and never
        /// refills it while it is non-empty.
        /// </summary>
        private readonly List<InspectionData> _inspectionData = new List<InspectionData>();
        private readonly ICommand _moveToNextDayCommand;
        private readonly ICommand _moveToPrevDayCommand;
        private readonly ICommand _moveToFirstDayCommand;
        private readonly IInspection _inspection;
        private readonly ITimeZoneService _timeZoneService;
        /// <summary>
        /// Index of the shown day in _inspectionData, or -1 when no day is selected.
        /// </summary>
        private int _inspectionDataForTheDayPointer;
        private DateTime _startDate;
        private DateTime _endDate;
        private InspectionData _inspectionDataForTheDay;

        public InspectionReportViewModel(IInspection inspection, ILoggedUser loggedUser, ITimeZoneService timeZoneService)
            : base(loggedUser)
        {
            _inspection = inspection;
            _timeZoneService = timeZoneService;
            _moveToNextDayCommand = new MvxCommand(DoMoveToNextDayCommand);
            _moveToPrevDayCommand = new MvxCommand(DoMoveToPrevDayCommand);
            _moveToFirstDayCommand = new MvxCommand(DoMoveToFirstDayCommand);
        }

        public string AnalyticEvent
        {
            get { return "Inspection Mode Screen"; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }

        public string SelectedDay
        {
            get
            {
                string result = string.Empty;
                if (_inspectionDataForTheDay != null)
                {
                    result = _inspectionDataForTheDay.Date.ToString("ddd MMM dd");
                }
                return result;
            }
        }

        public string DutyCycle
        {
            get { return "US 70hr/8day"; }
        }

        public InspectionData InspectionDataForTheDay
        {
            get { return _inspectionDataForTheDay; }
            set
            {
                _inspectionDataForTheDay = value;

                RaisePropertyChanged(() => IsNextButtonVisible);
                RaisePropertyChanged(() => IsPrevButtonVisible);

                RaisePropertyChanged(() => SelectedDay);
                RaisePropertyChanged(() => InspectionDataForTheDay);
                RaisePropertyChanged(() => DutyCycle);
            }
        }

        /// <summary>
        /// Out-of-range values are ignored, so the current day stays in place instead of being
        /// cleared; the getter still returns the old index.
        /// </summary>
        public int InspectionDataForTheDayPointer
        {
            get { return _inspectionDataForTheDayPointer; }
            set
            {
                bool canMove = CanMoveToInspectionData(value);
                if (canMove)
                {
                    MoveToInspectionData(value);
                }
            }
        }

        public bool IsNextButtonVisible
        {
            // True only when a newer day exists, which means the index is above 0.
            get { return CanExecuteMoveToNextDayCommand(); }
        }

        public bool IsPrevButtonVisible
        {
            // True only when an older day exists; with three days loaded and the index at 2 this
            // is false.
            get { return CanExecuteMoveToPrevDayCommand(); }
        }

        public bool HasReportData
        {
            get { return _inspectionData.Count != 0; }
        }

        public ICommand MoveToNextDayCommand
        {
            get { return _moveToNextDayCommand; }
        }

        public ICommand MoveToPrevDayCommand
        {
            get { return _moveToPrevDayCommand; }
        }

        public ICommand MoveToFirstDayCommand
        {
            get { return _moveToFirstDayCommand; }
        }

        public override void Init(string daysCount = "")
        {
            base.Init(daysCount);
            var endDate = _timeZoneService.GetLoggedUserNow().Date;
            // With InspectionDaysCount at 7, as left by base.Init, the range runs from today back
            // to seven days earlier.
            var startDate = endDate.AddDays(-InspectionDaysCount).Date;

            // StartDate receives the later bound (today) and EndDate the earlier one;
            // GenerateReport orders the pair before use, so the range is the same either way.
            StartDate = endDate;
            EndDate = startDate;
        }

        protected override void GenerateReport()
        {
            // Once data is loaded the report stays as it is, and later calls do nothing.
            if (_inspectionData.Count != 0)
            {
                return;
            }
            var dates = new List<DateTime>();
            DateTime startDate;
            DateTime endDate;
            // Puts the earlier bound in startDate, whichever property holds it.
            if (_endDate < _startDate)
            {
                startDate = _endDate;
                endDate = _startDate;
            }
            else
            {
                endDate = _endDate;
                startDate = _startDate;
            }

            // Both bounds are inclusive, so bounds seven days apart yield eight dates.
            for (var day = startDate; day <= endDate; day = day.AddDays(1))
            {
                dates.Add(day.Date);
            }

            var inspectionData = _inspection.GetInspectionData(dates);
            // Newest first, so index 0 is the latest day and moving to the next day means lowering
            // the index.
            inspectionData = inspectionData.OrderByDescending(d => d.Date);

            _inspectionData.Clear();
            _inspectionData.AddRange(inspectionData);
            // Selects the newest day, or clears the selection to index -1 when no data came back.
            DoMoveToFirstDayCommand();
        }

        private void DoMoveToNextDayCommand()
        {
            // A lower index holds a later date because of the descending order.
            MoveToInspectionData(_inspectionDataForTheDayPointer - 1);
        }

        private bool CanExecuteMoveToNextDayCommand()
        {
            return CanMoveToInspectionData(_inspectionDataForTheDayPointer - 1);
        }


        private void DoMoveToPrevDayCommand()
        {
            // A higher index holds an earlier date.
            MoveToInspectionData(_inspectionDataForTheDayPointer + 1);
        }

        private bool CanExecuteMoveToPrevDayCommand()
        {
            return CanMoveToInspectionData(_inspectionDataForTheDayPointer + 1);
        }

        /// <summary>
        /// Any invalid index, including one past either end, resets the selection to -1 with a null
        /// day; the InspectionDataForTheDay setter then refreshes both buttons and the day label.
        /// </summary>
        private void MoveToInspectionData(int pointer)
        {
            InspectionData inspectionDataForTheDay = null;
            if (CanMoveToInspectionData(pointer))
            {
                inspectionDataForTheDay = _inspectionData[pointer];
            }
            else
            {
                pointer = -1;
            }

            // The index is stored before the property is set because the button visibility getters
            // read it during the change notifications.
            _inspectionDataForTheDayPointer = pointer;
            InspectionDataForTheDay = inspectionDataForTheDay;
        }

        private bool CanMoveToInspectionData(int pointer)
        {
            // An empty list rejects every index, so both buttons stay hidden.
            return pointer >= 0 && pointer < _inspectionData.Count;
        }


        private void DoMoveToFirstDayCommand()
        {
            MoveToInspectionData(0);
        }
    }
}
