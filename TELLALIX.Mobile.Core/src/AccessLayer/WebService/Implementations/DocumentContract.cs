/*
 * Web service client for documents built on EntityServiceBase: it plugs in how to take a document
 * list or a single document out of the responses and how to wrap one for sending, and adds a share
 * call. The date-range fetch passes straight to the base IndexBetween.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class DocumentContract : EntityServiceBase<Document, DocumentIndexResponse, DocumentResponse>, IDocumentContract
	{
		public DocumentContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.Documents;

		protected override IList<Document> GetList(DocumentIndexResponse indexResponse)
		{
			return indexResponse.Documents;
		}

		protected override Document GetItem(DocumentResponse response)
		{
			return response.Document;
		}

		protected override DocumentResponse WrapObject(Document item)
		{
			return new DocumentResponse { Document = item };
		}

		public bool ShareDocuments(string email, IEnumerable<int> ids)
		{
			// No id is given to the URL builder; the email and ids travel together in the body as
			// one anonymous object, sent with the signed-in user's token.
			var url = BuildActionForEntity(EntityType, Actions.Share, null);
			return PostReturnIsSuccess(url, LoggedUser.User.Token, new { email, ids });
		}

		public IList<Document> GetDocuments(DateTime? beginDate, DateTime? endDate, DateTime? since)
		{
			return IndexBetween(beginDate, endDate, since);
		}
	}
}
