/*
 * Lists the logged user's non-deleted documents, oldest CreatedAt first; the current user is read
 * on each call.
 */
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public class DocumentDataAccess : DataAccessBase<Document>, IDocumentDataAccess
	{
		readonly ILoggedUser _loggedUser;

		public DocumentDataAccess(ISQLiteConnectionFactory factory, ILoggedUser loggedUser) : base(factory)
		{
			_loggedUser = loggedUser;
		}

		/// <summary>
		/// ToList runs before the connection is disposed, and failures are not caught here.
		/// </summary>
		public IEnumerable<Document> SelectAll(string nameFilter = "")
		{
			using (var connection = DbConnection)
			{
				return GetAll(connection).Where(x => x.UserId == _loggedUser.User.Id).OrderBy(x => x.CreatedAt).ToList();
			}
		}
	}
}
