/*
 * Reports whether a day's log can be confirmed by combining two independent checks into a
 * ReadytoConfirmLog: whether a log header exists for that calendar day, and whether a signature
 * exists.
 */
using System;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public class LogHeaderService : DataBaseService, ILogHeaderService
    {
        /// <summary>
        /// Provides the operations for log headers in database.
        /// </summary>
        private readonly ILogHeaderDataAccess _logHeaderDataAccess;

        private readonly ISignature _signature;

        /// <summary>
        /// Constructor - initializes state from interface objects.
        /// </summary>
       public LogHeaderService(
            ILogHeaderDataAccess logHeaderDataAccess, 
            ISignature signature
           )
        {
            _logHeaderDataAccess = logHeaderDataAccess;
            _signature = signature;
        }

        public ReadytoConfirmLog LogIsReadyToConfirm(DateTime logDate)
        {
            // Both sides are reduced to .Date, so any header on the same day matches whatever its
            // time; e.g. a header stored at 08:30 matches a logDate of 17:00 that day.
            var logHeader = _logHeaderDataAccess.SelectWhere(x => x.Date.Date == logDate.Date).FirstOrDefault();
            // The flags are ints, 1 when present and 0 when not, and the signature check does not
            // use logDate.
            var status = new ReadytoConfirmLog
                {
                    Header = logHeader == null ? 0 : 1,
                    Signature = _signature.Exists ?  1 : 0
                };
            return status;
        }


    }


}
