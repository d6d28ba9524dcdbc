/*
 * Adds the creator and creation time to the base entity; CreatedBy reads -1 until it is assigned.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public abstract class BaseEntityWithCreatedStamps : BaseEntity, ICreated
    {
        private Int32 _createdBy = -1;

        public Int32 CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public DateTime Created { get; set; }
    }
}
