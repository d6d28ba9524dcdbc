/*
 * Inspection report exchange: fetch one by id and date, send one for a driver.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface IDvirService
    {
        VehicleInspection GetDvir(int id, DateTime date, string token);
        bool SetDvir(VehicleInspection dvir, int driverId, string token);
    }
}
