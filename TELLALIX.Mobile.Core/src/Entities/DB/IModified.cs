using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    /// <summary>
    /// Defines modification trace properties.
    /// </summary>
    public interface IModified
    {
        /// <summary>
        /// Gets or sets the UTC date when the entity was modified.
        /// </summary>
        DateTime? Modified { get; set; }       
        
        /// <summary>
        /// Gets or sets the user identifier of the user who modified the entity.
        /// </summary>
        int? ModifiedBy { get; set; }
    }
}
