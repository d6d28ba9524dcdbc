/*
 * Inserts entities through the shared DbConnection, first stamping them as newly created for sync
 * unless markDirty is false; any exception is caught, logged and reported as -1 instead of a row
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public abstract partial class DataAccessBase<TEntity>
	{
		public virtual int Insert(TEntity item, bool markDirty = true)
		{
			try
			{
				item.ThrowIfNull("item");

				// Stamping comes before the insert so the stored row already carries the Created
				// sync state.
				MarkCreated(item, markDirty);

				using (var connection = DbConnection)
				{
					var result = connection.Insert(item);
					return result;
				}
			}
			catch (Exception ex)
			{
				var jsonConverter = Mvx.Resolve<Cirrious.CrossCore.Platform.IMvxJsonConverter>();
				var jsonString = jsonConverter.SerializeObject(item);
				// The failing item is serialized to JSON so the log shows exactly what could not
				// be stored.
				ex.LogWithContext(string.Format("Failed to insert object: {0}", jsonString));
				return -1;
			}
		}

		public virtual int InsertAll(IEnumerable<TEntity> items, bool markDirty = true)
		{
			try
			{
				// Materializing once makes the marking loop and the insert see the same objects; a
				// lazy sequence enumerated twice could yield fresh objects without the marks.
				items = items.ToList();

				foreach (var item in items)
				{
					MarkCreated(item, markDirty);
				}

				using (var connection = DbConnection)
				{
					var result = connection.InsertAll(items);
					return result;
				}
			}
			catch (Exception ex)
			{
				// Unlike Insert, this log carries no item data.
				ex.Log();
				return -1;
			}
		}

		private static void MarkCreated(TEntity item, bool markDirty)
		{
			if (!markDirty)
			{
				return;
			}

			// With markDirty false the item keeps whatever SyncType it already had.
			item.SyncType = SyncType.Created;

			var createable = item as ICreated;
			createable.SetCreated();
		}
	}
}
