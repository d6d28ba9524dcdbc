// Stand-in for the Android app's encryption (IEncryption): DES (CBC, PKCS7) with a key given at the start;
// the cipher text is written as hexadecimal digits so it can stand in a link.
namespace Stubs.Platform
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class Encryption : IEncryption
    {
        private readonly byte[] _key;

        /// <param name="key">The DES key: 8 characters, also used as the initialisation vector.</param>
        public Encryption(string key)
        {
            _key = Encoding.ASCII.GetBytes(key);
        }

        public string DesEncrypt(string stringToEncrypt)
        {
            using (var des = Create())
            {
                return Convert.ToHexString(des.EncryptCbc(Encoding.UTF8.GetBytes(stringToEncrypt), _key));
            }
        }

        public string DesDecrypt(string stringToDecrypt)
        {
            using (var des = Create())
            {
                return Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromHexString(stringToDecrypt), _key));
            }
        }

        private DES Create()
        {
            var des = DES.Create();
            des.Key = _key;
            return des;
        }
    }
}
