using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
    public interface IDataAccess<TEntity> where TEntity : BaseEntity, new()
    {
        IEnumerable<TEntity> SelectWhere(Func<TEntity, bool> where);

        IEnumerable<TEntity> SelectAll();

        IEnumerable<TEntity> SelectAllCreated();

        IEnumerable<TEntity> SelectAllDeleted();

        IEnumerable<TEntity> SelectAllUpdated();

        int InsertAll(IEnumerable<TEntity> items, bool markDirty = true);

        bool InsertOrUpdateAll(IEnumerable<TEntity> items, bool markDirty = true);

        bool InsertOrUpdate(TEntity item, bool markDirty = true);

        int Insert(TEntity item, bool markDirty = true);

        int Update(TEntity item, bool markDirty = true);

        int DeleteAll();

        int Delete(TEntity item, bool markDirty = true);

        TEntity Select(int id);

        bool Exists(int id);

        int DeleteAllById(IEnumerable<int> toDelete, bool markDirty = true);

        /// <summary>
        /// Returns entity even if marked as deleted
        /// </summary>
        TEntity HardSelect(int id);
    }

    public interface IDocumentDataAccess : IDataAccess<Document>
    {
        IEnumerable<Document> SelectAll(string nameFilter = "");
    }

    public interface ISyncDataAccess
    {
        void DeleteAllData();

        bool CheckIsSynced();
    }
}
