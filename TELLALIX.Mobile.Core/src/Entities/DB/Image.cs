/*
 * Stored form of one image page: it points to a document by DocumentId, numbers the page, and
 * keeps a LocalPath string.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public class Image : BaseEntity
    {
        public int UserId { get; set; }
        public int DocumentId { get; set; }
        public int PageNumber { get; set; }
        public string ImageType { get; set; }
        public string LocalPath { get; set; }
        public DateTime Date { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
