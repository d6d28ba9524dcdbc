using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.Web;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// Результат входа водителя в приложение
    /// </summary>
    public class DriverLogged
    {
        /// <summary>
        /// Данные водителя
        /// </summary>
        public User User { get; set; }

        /// <summary>
        /// Количество смс, которое отправил этому пользователю диспетчер после его последнего обновления приложения 
        /// </summary>
        public int MessageCount { get; set; }

        public DriverStatus DriverStatus { get; set; }
    }
}
