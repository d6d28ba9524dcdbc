using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    /// <summary>
    /// Base class for data base services.
    /// </summary>
    public abstract class DataBaseService : IDataBaseService
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected DataBaseService()
        {
        }
    }
}
