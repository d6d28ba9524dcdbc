/*
 * Gets a vehicle inspection by date and driver id, lists all, and adds or updates one.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface IDvirService : IDataBaseService
    {
        Dvir Get(DateTime date, int driverId);

        IEnumerable<Dvir> GetAll();

        void Add(Dvir item);

        void Update(Dvir item);
    }
}
