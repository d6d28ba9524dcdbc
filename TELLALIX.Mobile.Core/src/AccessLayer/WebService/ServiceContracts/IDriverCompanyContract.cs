/*
 * Lists driver companies; since is optional and defaults to null. Returns DB entities.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IDriverCompanyContract
    {
        IList<DriverCompany> Index(DateTime? since = default(DateTime?));
    }
}
