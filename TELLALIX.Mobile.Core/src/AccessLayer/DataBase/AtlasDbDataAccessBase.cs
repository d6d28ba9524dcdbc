/*
 * Base class for atlas lookups that run raw SQL. Its helpers escape user text for LIKE patterns or
 * quoted literals. ExecuteQuery takes a fresh connection from DbConnection and runs the command
 * with or without parameters. It turns the rows into an array before the connection is disposed
 * and logs the row count; on failure it logs and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;
using SQLite.Net;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public abstract class AtlasDbDataAccessBase<TEntity> : DataAccessBase<TEntity> where TEntity : BaseEntity, new()
    {
		protected AtlasDbDataAccessBase(ISQLiteAtlasConnectionFactory factory) : base(factory)
		{
		}

		/// <summary>
		/// Backslashes are doubled first, so the ones added for _ and % are not escaped again; "
		/// a_b% " becomes a\_b\%. This matches the ESCAPE '\' clause in the callers' SQL.
		/// </summary>
		protected static string EscapeLikeString(string input)
		{
			input = input.Trim();
			input = input.Replace("\\", "\\\\");
			input = input.Replace("_", "\\_");
			input = input.Replace("%", "\\%");
			return input;
		}

		protected static string EscapeString(string input)
		{
			input = input.Trim();
			input = input.Replace("'", "''");
			return input;
		}

		protected IEnumerable<T> ExecuteQuery<T>(string cmdStr, params object[] args)
		{
			try
			{
				using (var connection = DbConnection)
				{
					var cmd = connection.CreateCommand(cmdStr, args);
					var results = cmd.ExecuteQuery<T>();

					// ToArray runs the query while the connection is open; a lazy sequence would
					// only be read after disposal.
					var resultsArray = results.ToArray();

					string.Format("rows {0}; {1}", resultsArray.Length, cmdStr).Debug("belrania.belrania.Atlas");

					return resultsArray;
				}
			}
			catch (Exception)
			{
				cmdStr.Error("belrania.belrania");
				throw;
			}
		}

		protected IEnumerable<T> ExecuteQuery<T>(string cmdStr)
        {
			try
			{
				using (var connection = DbConnection)
				{
					var cmd = connection.CreateCommand(cmdStr, null);
					var results = cmd.ExecuteQuery<T>();

					var resultsArray = results.ToArray();

					string.Format("rows {0}; {1}", resultsArray.Length, cmdStr).Debug("belrania.belrania.Atlas");

					return resultsArray;
				}
			}
			catch (Exception ex)
			{
				ex.LogWithContext(string.Format("Query failed: {0}", cmdStr));
				throw;
			}
        }
    }
}
