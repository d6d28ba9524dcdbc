using System;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    /// <summary>
    /// Defines creation trace properties.
    /// </summary>
    public interface ICreated
    {
        /// <summary>
        /// Gets or sets the user identifier of the user who created the entity.
        /// </summary>
        int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the UTC date when the entity was created.
        /// </summary>
        DateTime Created { get; set; }
    }
}
