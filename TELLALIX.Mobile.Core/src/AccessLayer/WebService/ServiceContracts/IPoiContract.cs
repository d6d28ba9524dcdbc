/*
 * POI web contract; adds nothing beyond IEntityContract of POI.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IPoiContract : IEntityContract<POI>
    {
    }
}
