/*
 * Sends a batch of driver locations to the web service and gets a list back.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IDriverLocationContract
    {
        IList<DriverLocation> Create(DriverLocation[] locations);
    }
}
