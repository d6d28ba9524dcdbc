/*
 * Adds a date-windowed listing of vehicle inspections to the generic entity contract.
 */
using System;
using System.Collections.Generic;
using DTO = TELLALIX.Mobile.Core.Entities.DTO;
namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IDvirContract : IEntityContract<DTO.VehicleInspection>
    {
        IList<DTO.VehicleInspection> GetDvirs(DateTime? begin, DateTime? end, DateTime? since);
    }
}
