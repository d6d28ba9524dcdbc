/*
 * Extends the created stamps with a nullable modification time and editor, both null until
 * assigned.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public abstract class BaseEntityWithModifyAndCreatedStamps : BaseEntityWithCreatedStamps, IModified
    {
        public DateTime? Modified { get; set; }

        public Int32? ModifiedBy { get; set; }
    }
}
