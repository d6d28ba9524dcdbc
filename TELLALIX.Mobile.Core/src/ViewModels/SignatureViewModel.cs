/*
 * Collects a drawn signature from the view as image bytes plus stroke path text. On the save
 * command it packs both into a SignatureData for ISignature.SaveSignature, and it reads the
 * current saved signature back from the same service.
 */
using TELLALIX.Mobile.Core.BusinessLayer;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.ViewModels.Analytics;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class SignatureViewModel : BaseViewModel, IAnalytical
    {
        private readonly ISignature _signature;
        private readonly ICommand _saveSignatureCommand;
        /// <summary>
        /// The view sets these two fields through binding; neither setter raises a change
        /// notification, so they serve only as inputs.
        /// </summary>
        private byte[] _signaturePictureBytes;
        private string _drawPath;

        public SignatureViewModel(ISignature signature)
        {
            _signature = signature;
            _saveSignatureCommand = new MvxCommand(DoSaveSignatureCommand);
        }

        public string AnalyticEvent
        {
            get { return "Signature screen"; }
        }

        public byte[] SignaturePictureBytes
        {
            get { return _signaturePictureBytes; }
            set { _signaturePictureBytes = value; }
        }

        public string DrawPath
        {
            get { return _drawPath; }
            set { _drawPath = value; }
        }

        public SignatureData SignatureData
        {
            get { return _signature.SignatureData; }
        }

        public ICommand SaveSignatureCommand
        {
            get { return _saveSignatureCommand; }
        }

        private void DoSaveSignatureCommand()
        {
            var signatureData = new SignatureData
            {
                Picture = _signaturePictureBytes,
                Points = _drawPath
            };
            // Saves whatever the two fields hold at that moment, including null when the view set
            // nothing.
            _signature.SaveSignature(signatureData);
        }
    }
}
