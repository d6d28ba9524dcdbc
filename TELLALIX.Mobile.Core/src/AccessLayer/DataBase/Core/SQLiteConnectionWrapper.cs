/*
 * Wraps a SQLite.Net connection behind ISQLiteConnection and forwards table, transaction, insert,
 * update, delete and command calls straight to it. An optional IDisposable, held as the async
 * lock, is released on Dispose. Dispose then only clears the connection reference and never closes
 * the connection itself. After Dispose, any further call on the wrapper hits a null connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;
using SQLite.Net;
using SQLite.Net.Interop;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase.Core
{
	public class SQLiteConnectionWrapper : ISQLiteConnection
	{
		/// <summary>
		/// Released in Dispose when it is not null; null means there is nothing to release.
		/// </summary>
		private readonly IDisposable _asyncLock;
		private SQLiteConnection _connection;

		public SQLiteConnectionWrapper(SQLiteConnection connection, IDisposable asyncLock = null)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection", "Cannot create SQLiteConnectionWrapper instance");
			}

			_asyncLock = asyncLock;

			_connection = connection;
		}

		#region ISQLiteConnection implementation

		public void Dispose()
		{
			if (_asyncLock != null)
			{
				_asyncLock.Dispose();
			}

			_connection = null;
		}

		public int DropTable<TEntity>() where TEntity : BaseEntity, new()
		{
			return _connection.DropTable<TEntity>();
		}

		public int CreateTable<TEntity>() where TEntity : BaseEntity, new()
		{
			return _connection.CreateTable<TEntity>();
		}

		public TEntity Get<TEntity>(object pk) where TEntity : BaseEntity, new()
		{
			return _connection.Get<TEntity>(pk);
		}

		public TEntity Get<TEntity>(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate) where TEntity : BaseEntity, new()
		{
			return _connection.Get(predicate);
		}

		public IEnumerable<TEntity> Table<TEntity>() where TEntity : BaseEntity, new()
		{
			return _connection.Table<TEntity>();
		}

		public void BeginTransaction()
		{
			_connection.BeginTransaction();
		}

		public string SaveTransactionPoint()
		{
			return _connection.SaveTransactionPoint();
		}

		public void Rollback()
		{
			_connection.Rollback();
		}

		public void RollbackTo(string savepoint)
		{
			_connection.RollbackTo(savepoint);
		}

		public void Release(string savepoint)
		{
			_connection.Release(savepoint);
		}

		public void Commit()
		{
			_connection.Commit();
		}
			
		public int InsertAll<TEntity>(IEnumerable<TEntity> objects) where TEntity : BaseEntity, new()
		{
			var result = 0;
			// The lambda assigns the captured result, so the sum computed inside the transaction
			// is what gets returned. Each object goes through Insert, so the OR REPLACE rule for
			// positive ids applies row by row, and an exception inside the transaction rolls the
			// batch back.
			_connection.RunInTransaction(() => result = objects.Sum(obj => Insert(obj)));
			return result;
		}

		public int Insert<TEntity>(TEntity obj) where TEntity : BaseEntity, new()
		{
			// a row that has its id (from the server) keeps it; a new one gets the next free id
			return obj.Id > 0 ? _connection.Insert(obj, "OR REPLACE") : _connection.Insert(obj);
		}

		public int Update<TEntity>(TEntity obj) where TEntity : BaseEntity, new()
		{
			return _connection.Update(obj);
		}

		public int UpdateAll<TEntity>(IEnumerable<TEntity> objects) where TEntity : BaseEntity, new()
		{
			return _connection.UpdateAll(objects);
		}

		public int Delete<TEntity>(TEntity objectToDelete) where TEntity : BaseEntity, new()
		{
			return _connection.Delete(objectToDelete);
		}

		public int Delete<TEntity>(object primaryKey) where TEntity : BaseEntity, new()
		{
			return _connection.Delete<TEntity>(primaryKey);
		}

		public int DeleteAll<TEntity>() where TEntity : BaseEntity, new()
		{
			try
			{
				return _connection.DeleteAll<TEntity>();
			}
			catch (Exception ex)
			{
				ex.Log();
				// Logs and returns -1 instead of throwing, so callers must check for a negative
				// count.
				return -1;
			}
		}

		/// <summary>
		/// Deletes by each object's Id, one statement at a time and outside any transaction. The
		/// sum counts only rows actually removed, so ids not in the table add 0.
		/// </summary>
		public int DeleteAll<TEntity>(IEnumerable<TEntity> objects) where TEntity : BaseEntity, new()
		{
			var ids = objects.Select(o => o.Id);

			var result = 0;
			foreach (var id in ids)
			{
				result += _connection.Delete<TEntity>(id);
			}

			return result;
		}

		public SQLiteCommand CreateCommand(string command, object[] args = null)
		{
			// A null args array becomes an empty one before it is handed to SQLite.Net.
			if (args == null)
			{
				args = new object[0];
			}

			var result = _connection.CreateCommand(command, args);

			return result;
		}
			
		#endregion
	}

}
