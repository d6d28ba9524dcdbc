/*
 * Declares a parameterless callback that answers with a bool.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public delegate bool CancelPressed();
}
