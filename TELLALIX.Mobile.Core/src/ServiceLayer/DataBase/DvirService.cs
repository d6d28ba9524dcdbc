/*
 * Wraps the DVIR data access in a service: reads return what SelectAll yields, and writes go
 * straight through to Insert or Update with a fixed second argument of true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public class DvirService : DataBaseService, IDvirService
    {
        /// <summary>
        /// Provides the operations for dvirs in database.
        /// </summary>
        private readonly IDvirDataAccess _dvirDataAccess;

        /// <summary>
        /// Constructor - initializes state from interface objects.
        /// </summary>
        public DvirService(IDvirDataAccess dvirDataAccess)
        {
            _dvirDataAccess = dvirDataAccess;
        }

        public Dvir Get(DateTime date, int driverId)
        {
            // Loads every record and filters in memory; Date is compared exactly, time included,
            // so a stored record with a time of day does not match a midnight argument and the
            // result is null.
            return GetAll().FirstOrDefault(x => x.Date == date && x.DriverId == driverId);
            
        }

        public IEnumerable<Dvir> GetAll()
        {
            var dvirs = _dvirDataAccess.SelectAll();
            return dvirs;
        }

        public void Add(Dvir item)
        {
            _dvirDataAccess.Insert(item, true);
            
        }

        public void Update(Dvir item)
        {
            _dvirDataAccess.Update(item, true);
        }
    }
}
