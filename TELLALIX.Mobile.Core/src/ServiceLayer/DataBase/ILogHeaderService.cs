/*
 * Checks whether the log for a date is ready to be confirmed.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface ILogHeaderService : IDataBaseService
    {
        ReadytoConfirmLog LogIsReadyToConfirm(DateTime logDate);
    }
}
