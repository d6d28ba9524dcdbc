/*
 * Common base for the SQLite.Net-mapped rows, giving each an auto-increment Id, an optional Guid
 * and sync fields.
 */
using SQLite.Net.Attributes;
using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    public  abstract partial class BaseEntity
    {
        /// <summary>
        /// Id reads -1 until it is set.
        /// </summary>
        private Int32 _id = -1;

        [PrimaryKey, AutoIncrement, Column("Id")]
        public virtual Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public Guid? Guid{ get; set; }

        public Boolean NeedSync { get; set; }

        public SyncType SyncType { get; set; }
    }
}
