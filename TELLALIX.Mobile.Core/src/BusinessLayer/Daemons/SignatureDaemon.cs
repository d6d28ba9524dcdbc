/*
 * Keeps the logged-in user's signature (picture bytes plus a serialized points string) in memory.
 * It loads the signature on login, and on logout it clears both the in-memory copy and the
 * UserConfig values. Exists and SignatureData reload it when it is missing: the picture comes from
 * UserConfig or, when that is empty, from the web service, and the points always come from
 * UserConfig. Saving writes to memory and UserConfig first and then sends to the service, which
 * throws NoInternetConnectionException when the send reports failure. SyncSignature resends the
 * in-memory copy only when both picture and points are set.
 */
using System;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Configuration;

namespace TELLALIX.Mobile.Core.BusinessLayer.Daemons
{
    public class SignatureDaemon : ISignature
    {
        private readonly ILoggedUser _loggedUser;
        private readonly ILogHeaderService _logHeaderService;

        /// <summary>
        /// Volatile so that a reference replaced on one thread is seen by readers on others; it is
        /// only ever replaced whole or set to null.
        /// </summary>
        private volatile SignatureData _signatureData;
        private readonly object _signatureLock = new object();

        public SignatureDaemon(ILoggedUser loggedUser, ILogHeaderService logHeaderService, UserDaemon userDaemon)
        {
            _loggedUser = loggedUser;
            _logHeaderService = logHeaderService;

            // The signature is reloaded on each login event and wiped on each logout event.
            userDaemon.UserLoggedIn += OnUserLoggedIn;
            userDaemon.UserLoggedOut += OnUserLoggedOut;
        }

        private void OnUserLoggedIn(object sender, EventArgs e)
        {
            InitializeSignatureData();
        }

        private void OnUserLoggedOut(object sender, EventArgs e)
        {
            _signatureData = null;
            UserConfig.SignaturePicture = null;
            UserConfig.Signature = null;
        }

        public bool Exists
        {
            get {
                // A reload happens when Points is null, empty or whitespace, but the return below
                // uses IsNullOrEmpty, so whitespace-only Points that survive the reload still
                // count as existing.
                if (_signatureData == null || string.IsNullOrWhiteSpace(_signatureData.Points)) {
                     InitializeSignatureData();
                }
                return _signatureData != null && !string.IsNullOrEmpty(_signatureData.Points);
            }
        }

        public SignatureData SignatureData
        {
            get
            {
                // A missing part of any kind triggers a full reload, which replaces both Picture
                // and Points; the lock keeps two callers from reloading at the same time.
                if (_signatureData == null || _signatureData.Picture == null  || _signatureData.Points == null)
                {
                    lock (_signatureLock)
                    {
                        InitializeSignatureData();
                    }
                }
                
                return _signatureData;
            }
        }

        private void InitializeSignatureData()
        {
            _signatureData = GetSignature();
        }

        private SignatureData GetSignature()
        {
            var loggedUser = _loggedUser.User;
            var userId = loggedUser.Id;
            byte[] signatureBytes;
            try
            {
                // Throwing on a null or empty cache jumps to the catch, so a failed cache read and
                // a missing picture both fall through to the web service.
                signatureBytes = UserConfig.SignaturePicture;
                if (signatureBytes == null || signatureBytes.Length == 0)
                    throw new Exception();
            }
            catch (Exception)
            {
                //error getting from cache, try to get in WebService
                signatureBytes = _logHeaderService.GetSignature(userId, loggedUser.Token);
                // Only a non-null reply is cached; a null reply leaves Picture null, so the next
                // SignatureData read asks the service again.
                if (signatureBytes != null)
                    UserConfig.SignaturePicture = signatureBytes;
            }

            // The service supplies only the picture, so Points may be null even when a picture was
            // found.
            var signature = UserConfig.Signature;

            var signatureData = new SignatureData
            {
                Picture = signatureBytes,
                Points = signature
            };

            return signatureData;
        }

        public void SyncSignature()
        {
            if (_signatureData != null && _signatureData.Picture != null && _signatureData.Points != null)
            {
                SaveSignatureToService(_signatureData.Picture, _signatureData.Points);
            }
        }

        public void SaveSignature(SignatureData signatureData)
        {
            var bytes = signatureData.Picture;
            var serializedPath = signatureData.Points;
            // The local save runs before the send, so the signature stays in memory and in
            // UserConfig even when the send throws; SaveSignatureLocally writes into the existing
            // _signatureData, which must already be loaded.
            SaveSignatureLocally(bytes, serializedPath);
            SaveSignatureToService(bytes, serializedPath);
        }

        private void SaveSignatureLocally(byte[] bytes, string serializedPath)
        {
            _signatureData.Picture = bytes;
            _signatureData.Points = serializedPath;

            UserConfig.SignaturePicture = bytes;
            UserConfig.Signature = serializedPath;
        }

        private void SaveSignatureToService(byte[] bytes, string serializedPath)
        {
            var loggedUser = _loggedUser.User;
            var success = _logHeaderService.SendSignature(loggedUser.Id, loggedUser.Token, bytes, serializedPath);
            if (!success)
                throw new NoInternetConnectionException();
        }
    }
}
