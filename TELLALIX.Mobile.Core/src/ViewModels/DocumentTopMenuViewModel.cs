/*
 * Backs a document screen's top menu with four bindable flags that decide which buttons are
 * visible, and two commands that navigate to other screens. The share command opens the sharing
 * screen. The create command opens document creation for the logged user's id.
 */
using TELLALIX.Mobile.Core.BusinessLayer;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class DocumentTopMenuViewModel : BaseViewModel
    {
        private readonly ILoggedUser _loggedUser;
        private readonly MvxCommand _createDocument;
        private readonly MvxCommand _shareDocument;
        /// <summary>
        /// Plain visibility flags with no logic of their own; whoever owns the menu sets them, and
        /// each setter raises a change notification for the bound button.
        /// </summary>
        private bool _showAddButton;
        private bool _showBackButton;
        private bool _showCancelButton;
        private bool _showShareButton;

        public DocumentTopMenuViewModel(ILoggedUser loggedUser)
        {
            _loggedUser = loggedUser;
            _createDocument = new MvxCommand(CreateDocumentCommand);
            _shareDocument = new MvxCommand(ShareDocumentCommand);
        }

        [UsedImplicitly]
        public IMvxCommand CreateDocument
        {
            get { return _createDocument; }
        }

        [UsedImplicitly]
        public IMvxCommand ShareDocument
        {
            get { return _shareDocument; }
        }

        public bool ShowAddButton
        {
            get { return _showAddButton; }
            set
            {
                _showAddButton = value;
                RaisePropertyChanged(() => ShowAddButton);
            }
        }

       public bool ShowCancelButton
        {
            get { return _showCancelButton; }
            set
            {
                _showCancelButton = value;
                RaisePropertyChanged(() => ShowCancelButton);
            }
        }

        public bool ShowShareButton
        {
            get { return _showShareButton; }
            set
            {
                _showShareButton = value;
                RaisePropertyChanged(() => ShowShareButton);
            }
        }

        public bool ShowBackButton
        {
            get { return _showBackButton; }
            set
            {
                _showBackButton = value;
                RaisePropertyChanged(() => ShowBackButton);
            }
        }

        private void ShareDocumentCommand()
        {
            // Navigates without parameters, so the share screen has to work out the document to
            // share on its own.
            ShowViewModel<DocumentShareViewModel>();
        }

        private void CreateDocumentCommand()
        {
            // Reads the logged user's id when the command runs, so a user must be set at that
            // moment; the id is passed as the userId navigation parameter.
            ShowViewModel<CreateDocumentViewModel>(new {userId = _loggedUser.User.Id});
        }
    }
}
