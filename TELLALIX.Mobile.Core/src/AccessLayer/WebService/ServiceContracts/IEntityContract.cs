/*
 * Generic web service contract for one entity type: list, optionally since a time, create, read,
 * update, delete by id, and list deleted ids.
 */
using System;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IEntityContract<T> where T : class
    {
        IList<T> Index(DateTime? since = default(DateTime?));

        T Create(T item);

        T Get(int id);

        bool Delete(int id);

        T Update(T item);

        IList<int> DeletedSince(DateTime? since);
    }
}
