/*
 * Reads and saves a vehicle inspection for a log date and the logged user.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public interface IDvirDataLayer
    {
        VehicleInspection Read(DateTime logDate, User loggedUser);

        void Save(VehicleInspection dvir, User loggedUser);
    }
}
