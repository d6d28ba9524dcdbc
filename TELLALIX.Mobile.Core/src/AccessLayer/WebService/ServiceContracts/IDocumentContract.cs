/*
 * Extends the generic entity contract for documents with sharing by id and a listing filtered by
 * optional dates and a since time.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IDocumentContract : IEntityContract<Document>
    {
        bool ShareDocuments(string email, IEnumerable<int> ids);

        IList<Document> GetDocuments(DateTime? beginDate, DateTime? endDate, DateTime? since);
    }
}
