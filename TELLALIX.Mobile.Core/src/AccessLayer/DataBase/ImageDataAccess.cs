/*
 * Returns a document's non-deleted images ordered by PageNumber. They are listed with ToList
 * before the connection is disposed, and errors reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public class ImageDataAccess : DataAccessBase<Image>, IImageDataAccess
    {
		public ImageDataAccess(ISQLiteConnectionFactory factory) : base(factory)
		{
		}

		public IEnumerable<Image> SelectForDocument(int documentId)
		{
			using (var connection = DbConnection)
			{
				return GetAll(connection).Where(x => x.DocumentId == documentId).OrderBy(x => x.PageNumber).ToList();
			}
		}
    }
}
