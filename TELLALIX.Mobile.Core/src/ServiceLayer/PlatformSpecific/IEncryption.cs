/*
 * String-to-string DES encrypt and decrypt pair, meant to round-trip.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IEncryption
    {
        string DesDecrypt(string stringToDecrypt);
        string DesEncrypt(string stringToEncrypt);
    }
}
