/*
 * Collects the user's choice of inspection mode and number of days, then opens the matching report
 * screen. The command tracks an analytics event and navigates to either the PDF report or the
 * on-screen report view model, passing the day count as a string. Any exception along the way is
 * logged and not rethrown.
 */
using System;
using System.Windows.Input;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class InspectionStartViewModel : BaseViewModel
    {
        private readonly ICommand _showInspectionReportCommand;
        /// <summary>
        /// Defaults to the on-screen mode covering seven days.
        /// </summary>
        private InspectionMode _inspectionMode = InspectionMode.Screen;
        private int _inspectDayCount = 7;

        public InspectionStartViewModel()
        {
            _showInspectionReportCommand = new MvxCommand(DoShowInspectionReportCommand);
        }

        public ICommand ShowInspectionReportCommand
        {
            get { return _showInspectionReportCommand; }
        }

        /// <summary>
        /// Setting this raises no change notification, unlike InspectDayCount.
        /// </summary>
        public InspectionMode InspectMode
        {
            get { return _inspectionMode; }
            set { _inspectionMode = value; }
        }

        public int InspectDayCount
        {
            get { return _inspectDayCount; }
            set
            {
                _inspectDayCount = value;
                RaisePropertyChanged(() => InspectDayCount);
            }
        }

        private void DoShowInspectionReportCommand()
        {
            try
            {
                MixPanelExtensions.TrackEvent("Enter Inspection Mode", null);
                // Navigation parameters travel as strings; the daysCount name matches the
                // parameter of InspectionReportViewModel.Init.
                string inspectionDaysCount = _inspectDayCount.ToString();
                // A mode other than Pdf or Screen matches no case, so the command navigates
                // nowhere.
                switch (_inspectionMode)
                {
                    case InspectionMode.Pdf:
                        DoShowViewModel<InspectionReportPdfViewModel>(new
                        {
                            daysCount = inspectionDaysCount
                        });
                        break;
                    case InspectionMode.Screen:
                        DoShowViewModel<InspectionReportViewModel>(new
                        {
                            daysCount = inspectionDaysCount
                        });
                        break;
                }


            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }
    }
}
