/*
 * Base for DTOs, holding an id and audit fields.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public abstract class BaseDto
    {
        public int Id { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Starts at -1 instead of the int default of 0.
        /// </summary>
        int _createdBy = -1;

        public int CreatedBy {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public DateTime? Modified { get; set; }

        public int? ModifiedBy { get; set; }
    }
}
