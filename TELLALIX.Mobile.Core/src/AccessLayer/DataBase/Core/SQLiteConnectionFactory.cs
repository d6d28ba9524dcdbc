using SQLite.Net;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase.Core
{
	/// <summary>
	///     Opens the main database file and creates the table of every entity on first use.
	///     All data access shares the one connection it opens.
	/// </summary>
	public class SQLiteConnectionFactory : ISQLiteConnectionFactory
	{
		private readonly object _sync = new object();
		private readonly string _databasePath;
		private SQLiteConnection _connection;

		public SQLiteConnectionFactory(string databasePath)
		{
			_databasePath = databasePath;
		}

		public ISQLiteConnection CreateConnection()
		{
			lock (_sync)
			{
				if (_connection == null)
				{
					var connection = new SQLiteConnection(_databasePath);
					var wrapper = new SQLiteConnectionWrapper(connection);

					wrapper.CreateTable<User>();
					wrapper.CreateTable<LogEvent>();
					wrapper.CreateTable<DailyLogHeader>();
					wrapper.CreateTable<Dvir>();
					wrapper.CreateTable<Trip>();
					wrapper.CreateTable<TripStop>();
					wrapper.CreateTable<Poi>();
					wrapper.CreateTable<TripCheckin>();
					wrapper.CreateTable<Document>();
					wrapper.CreateTable<Image>();

					_connection = connection;
				}

				return new SQLiteConnectionWrapper(_connection);
			}
		}
	}
}
