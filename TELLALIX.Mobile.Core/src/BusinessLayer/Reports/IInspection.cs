/*
 * Builds inspection report data for a set of dates.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;

namespace TELLALIX.Mobile.Core.BusinessLayer.Reports
{
    public interface IInspection
    {
        IEnumerable<InspectionData> GetInspectionData(IEnumerable<DateTime> dates);
    }
}
