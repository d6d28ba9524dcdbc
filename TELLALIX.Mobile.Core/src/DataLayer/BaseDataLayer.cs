/*
 * Base class for the data layers, giving them an asynchronous internet-connectivity check.
 */
using System;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public abstract class BaseDataLayer
    {
        /// <summary>
        /// Each call asks ToolsExtensions afresh; the result is not stored.
        /// </summary>
        protected async Task<Boolean> HasInternetConnection()
        {
            var connection = await ToolsExtensions.IsInternetConnectionAvailableAsync();
            return connection;
        }
    }
}
