using SQLite.Net.Attributes;
using TELLALIX.Mobile.Core.Entities.Interfaces;
using System;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities.DB
{
	public abstract partial class BaseEntity : IBaseEntity
	{
        [Column("Created")]
        public DateTime Created { get; set; }

        [Column("CreatedBy")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the date when the current entity got modified from then since and including which moment the entity needs 
        /// to be transmitted to a remote location
        /// </summary>
        [Column("Modified")]
        public DateTime? Modified { get; set; }

        [Column("ModifiedBy")]
        public int? ModifiedBy { get; set; }
    }
}
