using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    /// <summary>
    /// <para>Service to create and draw images representing an atlas location.</para>
    /// <seealso cref="AtlasLocationType">Atlas location types</seealso>
    /// </summary>
    public interface IAtlasLocationImageFactory
    {
        /// <summary>
        /// Gets the drawable identifier by the atlas location type.
        /// </summary>
        /// <param name="atlasLocationType">Type of the atlas location.</param>
        /// <returns>The image drawable identifier mapped.</returns>
        int ProduceDrawableIdByAtlasLocationType(string atlasLocationType);
    }
}
