using SQLite.Net;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase.Core
{
	/// <summary>
	///     Connections to the read-only place database (locations, cities, tags).
	/// </summary>
	public interface ISQLiteAtlasConnectionFactory : ISQLiteConnectionFactory
	{
	}

	/// <summary>
	///     Opens the place database file, read-only. A file without the place tables gets them, empty, on first use.
	/// </summary>
	public class SQLiteAtlasConnectionFactory : ISQLiteAtlasConnectionFactory
	{
		/// <summary>
		///     The tables as <see cref="Entities.DB.AtlasLocation"/> and the Atlas data access read them.
		/// </summary>
		public const string Schema = @"
CREATE TABLE IF NOT EXISTS Location (
	Id INTEGER PRIMARY KEY, Name TEXT, Type TEXT, ImageCode TEXT, Tags TEXT,
	Latitude REAL, Longitude REAL, Address1 TEXT, Address2 TEXT, City TEXT, State TEXT, PostalCode TEXT, Country TEXT,
	Phone TEXT, Fax TEXT, Website TEXT, Exit TEXT, Interstate TEXT, Facilities TEXT, Notes TEXT, Notes2 TEXT,
	Atm TEXT, BulkDef TEXT, Cng TEXT, CngFastFill TEXT, DieselPumps TEXT, DieselLanes TEXT, FuelLanes TEXT,
	OvernightParking TEXT, ParkingNotes TEXT, ParkingSpaces TEXT, Scales TEXT, ServiceBays TEXT, Showers TEXT,
	TireRepair TEXT, TruckWash TEXT, ReserveNumber TEXT, RecentPrice TEXT);
CREATE TABLE IF NOT EXISTS City (Id INTEGER PRIMARY KEY, City TEXT, State TEXT, Zip TEXT, Latitude REAL, Longitude REAL);
CREATE TABLE IF NOT EXISTS Tag (Id INTEGER PRIMARY KEY, Name TEXT);";

		private readonly object _sync = new object();
		private readonly string _databasePath;
		private SQLiteConnection _connection;

		public SQLiteAtlasConnectionFactory(string databasePath)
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

					foreach (var statement in Schema.Split(';'))
					{
						if (!string.IsNullOrWhiteSpace(statement))
						{
							connection.Execute(statement);
						}
					}

					connection.Execute("PRAGMA query_only = 1");

					_connection = connection;
				}

				return new SQLiteConnectionWrapper(_connection);
			}
		}
	}
}
