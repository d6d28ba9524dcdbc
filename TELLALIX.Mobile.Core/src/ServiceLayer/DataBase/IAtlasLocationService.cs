/*
 * Loads by location id, lists, adds and updates atlas locations as a database service.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    public interface IAtlasLocationService : IDataBaseService
    {
        AtlasLocation Load(int locationId);

        IEnumerable<AtlasLocation> GetAll();

        void Add(AtlasLocation item);

        void Update(AtlasLocation item);
    }
}
