/*
 * Holds a signature as picture bytes, with its points as a string.
 */
namespace TELLALIX.Mobile.Core.Entities
{
    public class SignatureData
    {
        public byte[] Picture { get; set; }

        public string Points { get; set; }
    }
}
