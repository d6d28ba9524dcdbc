/*
 * Base of transfer objects: each subclass gets an Id, a nullable Guid and a SyncType.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public abstract class EntityDto
    {
        public int Id { get; set; }

        public Guid? Guid { get; set; }

        public SyncType SyncType { get; set; }
    }
}
