/*
 * Supplies recap table data for a day, shifts with time statistics from a start date (ten by
 * default), and current time statistics.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface IRecapTable
    {
        RecapTableOnly GetRecapTableData(DateTime forDay);

        List<DriverShift> GetShiftsWithTimeStatistics(DateTime startDate, int numShifts = 10);

        DailyTimeStatistic GetCurrentTimeStatistic();
    }
}
