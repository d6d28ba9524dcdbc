/*
 * Wraps a SQLite.Net connection behind an interface so data access code can create and drop
 * tables, read, write and delete BaseEntity rows, run raw commands and control transactions, while
 * the factory hands out new connections. The interface is IDisposable, so whoever obtains a
 * connection from CreateConnection owns it and must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using TELLALIX.Mobile.Core.Entities.DB;
using SQLite.Net;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase.Core
{
    public interface ISQLiteConnection : IDisposable
    {
        int DropTable<TEntity>() where TEntity : BaseEntity, new();

        int CreateTable<TEntity>() where TEntity : BaseEntity, new();

        TEntity Get<TEntity>(object pk) where TEntity : BaseEntity, new();

        TEntity Get<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : BaseEntity, new();

        IEnumerable<TEntity> Table<TEntity>() where TEntity : BaseEntity, new();

        void BeginTransaction();

        /// <summary>
        /// Returns the savepoint name that RollbackTo and Release expect, so keep it until one of
        /// them is called with it.
        /// </summary>
        string SaveTransactionPoint();

        void Rollback();

        void RollbackTo(string savepoint);

        void Release(string savepoint);

        void Commit();

        int InsertAll<TEntity>(IEnumerable<TEntity> objects) where TEntity : BaseEntity, new();

        int Insert<TEntity>(TEntity obj) where TEntity : BaseEntity, new();

        int Update<TEntity>(TEntity obj) where TEntity : BaseEntity, new();

        int UpdateAll<TEntity>(IEnumerable<TEntity> objects) where TEntity : BaseEntity, new();

        int Delete<TEntity>(TEntity objectToDelete) where TEntity : BaseEntity, new();

        int Delete<TEntity>(object primaryKey) where TEntity : BaseEntity, new();

        int DeleteAll<TEntity>() where TEntity : BaseEntity, new();

        int DeleteAll<TEntity>(IEnumerable<TEntity> objects) where TEntity : BaseEntity, new();

        SQLiteCommand CreateCommand(string command, object[] args = null);
    }

    public interface ISQLiteConnectionFactory
    {
        ISQLiteConnection CreateConnection();
    }
}
