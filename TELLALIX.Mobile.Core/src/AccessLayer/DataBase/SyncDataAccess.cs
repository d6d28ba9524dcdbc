using System;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	/// <summary>
	///     Модуль доступа к данным для выполнения синхронизации данных между устройством и веб-сервисом,
	///     либо восстановления данных из бэкапа при переустановке приложении/миграции на другое устройство.
	/// </summary>
	public class SyncDataAccess : DataBaseConnection, ISyncDataAccess
	{
		#region Constructor

		public SyncDataAccess(ISQLiteConnectionFactory factory) : base(factory) { }

		#endregion


		#region Implementation of ISyncDataAccess

		/// <summary>
		///     Deletes all data from main local database.
		///     WARNING: Performs commit of a database transaction, switching in a sretch context of transactions.
		/// </summary>
		public void DeleteAllData()
		{
			using (var connection = DbConnection)
			{
				try
				{
					connection.BeginTransaction();

					connection.DeleteAll<Dvir>();
					connection.DeleteAll<DailyLogHeader>();
					connection.DeleteAll<LogEvent>();
					connection.DeleteAll<Trip>();
					connection.DeleteAll<TripStop>();
					connection.DeleteAll<Poi>();
					connection.DeleteAll<Document>();
					connection.DeleteAll<Image>();

					connection.Commit();
				}
				catch (Exception)
				{
					connection.Rollback();
					throw;
				}
			}
		}

		public bool CheckIsSynced()
		{
			using (var connection = DbConnection)
			{
				var dvirs = !connection.Table<Dvir>().Any(x => x.SyncType != SyncType.None);
				var logHeaders = !connection.Table<DailyLogHeader>().Any(x => x.SyncType != SyncType.None);
				var logEvents = !connection.Table<LogEvent>().Any(x => x.SyncType != SyncType.None);
				var chats = true;
				var tripHeaders = !connection.Table<Trip>().Any(x => x.SyncType != SyncType.None);
				var tripStops = !connection.Table<TripStop>().Any(x => x.SyncType != SyncType.None);
				var documents = !connection.Table<Document>().Any(x => x.SyncType != SyncType.None);
				var images = !connection.Table<Image>().Any(x => x.SyncType != SyncType.None);

				return dvirs && logHeaders && logEvents && chats && tripHeaders && tripStops && documents && images;
			}
		}

		#endregion
	}
}
