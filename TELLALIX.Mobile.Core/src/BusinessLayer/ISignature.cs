/*
 * Holds the stored signature data and whether it exists, with calls to save and sync it.
 */
using TELLALIX.Mobile.Core.Entities;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    /// <summary>
    /// Handles metadata regarding signatures
    /// </summary>
    public interface ISignature
    {
        SignatureData SignatureData { get; }

        bool Exists { get; }

        void SaveSignature(SignatureData signatureData);

        void SyncSignature();
    }
}
