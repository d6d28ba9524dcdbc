// Stand-in for the Android app's map icons (IAtlasLocationImageFactory): a place type has an icon when it names an
// AtlasLocationType (spaces ignored); its number stands for the drawable, -1 for none.
namespace Stubs.Platform
{
    using System;

    using TELLALIX.Mobile.Core.Entities.Enums;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class AtlasLocationImageFactory : IAtlasLocationImageFactory
    {
        public int ProduceDrawableIdByAtlasLocationType(string atlasLocationType)
        {
            AtlasLocationType type;
            return Enum.TryParse((atlasLocationType ?? "").Replace(" ", ""), true, out type) && Enum.IsDefined(type) ? (int)type : -1;
        }
    }
}
