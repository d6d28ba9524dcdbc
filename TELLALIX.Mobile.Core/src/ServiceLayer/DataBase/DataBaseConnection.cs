/*
 * Gives data-access classes a connection from the injected factory. Each read of DbConnection
 * calls CreateConnection, so every caller gets its own connection and must dispose it.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;

namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
	public abstract class DataBaseConnection
	{
		private readonly ISQLiteConnectionFactory _factory;

		protected DataBaseConnection(ISQLiteConnectionFactory factory)
		{
			_factory = factory;
		}

		protected ISQLiteConnection DbConnection
		{
			get
			{
				return _factory.CreateConnection();
			}
		}
	}
}
