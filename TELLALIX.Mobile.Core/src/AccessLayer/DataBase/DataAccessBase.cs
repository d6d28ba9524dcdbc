/*
 * Generic CRUD over one entity table that tracks each row's sync state. Each method opens a fresh
 * connection from DbConnection inside using and turns results into an array or object before
 * disposal. Rows marked Deleted are soft-deleted: GetAll, and with it Select, SelectWhere and
 * SelectAll, hides them, while HardSelect, Exists and the SyncType queries still see them. With
 * markDirty, Update moves a Synced row to Updated, and Delete flags any non-Created row as Deleted
 * instead of removing it. Most methods log failures and return an empty array, null, false or -1
 * rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public abstract partial class DataAccessBase<TEntity> : DataBaseConnection, IDataAccess<TEntity> where TEntity : BaseEntity, new()
	{

		protected DataAccessBase(ISQLiteConnectionFactory factory)
			: base(factory)
		{
			
		}

		/// <summary>
		/// The predicate runs in memory over every non-deleted row read from the table, not in SQL.
		/// </summary>
		public virtual IEnumerable<TEntity> SelectWhere(Func<TEntity, bool> where)
		{
			try
			{
				where.ThrowIfNull("where");

				using (var connection = DbConnection)
				{
					var result = GetAll(connection);

					result = result.Where(where);

					return result.ToArray();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return new TEntity[0];
			}
		}

		public virtual IEnumerable<TEntity> SelectAll()
		{
			try
			{
				using (var connection = DbConnection)
				{
					var result = GetAll(connection);

					return result.ToArray();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return new TEntity[0];
			}

		}

		public virtual IEnumerable<TEntity> SelectAllCreated()
		{
			return SelectAllBySyncType(SyncType.Created);
		}

		/// <summary>
		/// Unlike the other reads, this one logs failures and then rethrows them, and it returns
		/// Deleted rows when asked for them.
		/// </summary>
		private IEnumerable<TEntity> SelectAllBySyncType(SyncType type)
		{
			try
			{
				using (var connection = DbConnection)
				{
					var result = connection.Table<TEntity>().Where((x) => x.SyncType == type);

					return result.ToArray();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				throw;
			}
		}

		public virtual IEnumerable<TEntity> SelectAllUpdated()
		{
			return SelectAllBySyncType(SyncType.Updated);
		}

		public virtual IEnumerable<TEntity> SelectAllDeleted()
		{
			return SelectAllBySyncType(SyncType.Deleted);
		}

		protected IEnumerable<TEntity> SelectAllOrdered<T2>(Func<TEntity, T2> orderBy)
		{
			try
			{
				orderBy.ThrowIfNull("orderBy");

				using (var connection = DbConnection)
				{
					var result = GetAll(connection);
					
					var finalResult = result.OrderBy(orderBy).ToArray();

					return finalResult;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return new TEntity[0];
			}

		}

		/// <summary>
		/// Every item is attempted even after one fails. The result is true only if all succeeded,
		/// and it is true for an empty list.
		/// </summary>
		public bool InsertOrUpdateAll(IEnumerable<TEntity> items, bool markDirty = true)
		{
			var result = true;

			foreach (var item in items)
			{
				var itemSuccess = InsertOrUpdate(item, markDirty);

				result = result && itemSuccess;
			}

			return result;
		}

		/// <summary>
		/// HardSelect also sees soft-deleted rows. If row 5 is already flagged Deleted locally, the
		/// call returns true without writing, so the row is not revived.
		/// </summary>
		public bool InsertOrUpdate(TEntity entity, bool markDirty = true)
		{
			var existing = HardSelect(entity.Id);

			if (existing == null)
			{
				return Insert(entity, markDirty) != -1;
			}

			if (existing.SyncType == SyncType.Deleted)
			{
				return true;
			}

			return Update(entity, markDirty) != -1;
		}

		/// <summary>
		/// Only a Synced row becomes Updated and gets its modified stamp; a Created row stays
		/// Created. If the entity is not IModified, the cast yields null and SetModified returns
		/// early.
		/// </summary>
		public virtual int Update(TEntity item, bool markDirty = true)
		{
			try
			{
				item.ThrowIfNull("item");

				if (markDirty && item.SyncType == SyncType.Synced)
				{
					item.SyncType = SyncType.Updated;

					var modifiable = item as IModified;
					modifiable.SetModified();
				}

				using (var connection = DbConnection)
				{
					var result = connection.Update(item);
					return result;
				}
			}
			catch (Exception ex)
			{
				// The failing item is serialized to JSON for the log, and -1 is returned.
				var jsonConverter = Mvx.Resolve<Cirrious.CrossCore.Platform.IMvxJsonConverter>();
				var jsonString = jsonConverter.SerializeObject(item);
				ex.LogWithContext(string.Format("Failed to update object: {0}", jsonString));
				return -1;
			}
		}

		public int DeleteAll()
		{
			try
			{
				using (var connection = DbConnection)
				{
					var result = connection.DeleteAll<TEntity>();
					return result;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return -1;
			}
		}

		/// <summary>
		/// A Created row is removed from the table. Any other row with markDirty is kept, and only
		/// its SyncType is set to Deleted and saved.
		/// </summary>
		public virtual int Delete(TEntity item, bool markDirty = true)
		{
			try
			{
				item.ThrowIfNull("item");

				using (var connection = DbConnection)
				{
					int result;

					if (markDirty && item.SyncType != SyncType.Created)
					{
						item.SyncType = SyncType.Deleted;
						result = connection.Update(item);
					}
					else
					{
						result = connection.Delete(item);
					}

					return result;
				}
			}
			catch (Exception ex)
			{
				var jsonConverter = Mvx.Resolve<Cirrious.CrossCore.Platform.IMvxJsonConverter>();
				var jsonString = jsonConverter.SerializeObject(item);
				ex.LogWithContext(string.Format("Failed to delete object: {0}", jsonString));
				return -1;
			}
		}

		/// <summary>
		/// A negative id returns null without a query. Soft-deleted rows are not found here.
		/// </summary>
		public virtual TEntity Select(int id)
		{
			try
			{
				if (id < 0)
				{
					return null;
				}

				using (var connection = DbConnection)
				{
					var result = GetAll(connection).FirstOrDefault(e => e.Id == id);
					return result;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return null;
			}
		}

		/// <summary>
		/// Like Select, but rows flagged Deleted are returned too.
		/// </summary>
		public virtual TEntity HardSelect(int id)
		{
			try
			{
				if (id < 0)
				{
					return null;
				}

				using (var connection = DbConnection)
				{
					var result = connection.Table<TEntity>().FirstOrDefault(e => e.Id == id);
					return result;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return null;
			}
		}

		/// <summary>
		/// Counts soft-deleted rows as existing, since it reads the table directly rather than
		/// through GetAll.
		/// </summary>
		public virtual bool Exists(int id)
		{
			try
			{
				if (id < 0)
				{
					return false;
				}

				using (var connection = DbConnection)
				{
					var result = connection.Table<TEntity>().FirstOrDefault(e => e.Id == id);
					return result != null;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				return false;
			}
		}

		/// <summary>
		/// Returns 0 on success rather than a count, and -1 on any exception. With markDirty, each
		/// id is looked up through Select on its own connection, so missing or already Deleted ids
		/// are skipped. The outer connection is used only for hard deletes.
		/// </summary>
		public int DeleteAllById(IEnumerable<int> toDelete, bool markDirty = true)
		{
			try
			{
				// Materialised so the input is enumerated only once across Any and the loop.
				toDelete = toDelete.ToList();

				if (!toDelete.Any())
				{
					return 0;
				}

				using (var connection = DbConnection)
				{
					foreach (var id in toDelete)
					{
						if (markDirty)
						{
							var entity = Select(id);

							if (entity != null)
							{
								entity.SyncType = SyncType.Deleted;
								Update(entity, false);
							}
						}
						else
						{
							connection.Delete<TEntity>(id);
						}
					}
				}

				return 0;
			}
			catch (Exception ex)
			{
				ex.Log();
				return -1;
			}
		}

		/// <summary>
		/// Returns a lazy sequence, so callers must enumerate it before the connection is disposed.
		/// </summary>
		protected IEnumerable<TEntity> GetAll(ISQLiteConnection connection)
		{
			var result = connection.Table<TEntity>().Where((x) => x.SyncType != SyncType.Deleted);

			return result;
		}
	}
}
