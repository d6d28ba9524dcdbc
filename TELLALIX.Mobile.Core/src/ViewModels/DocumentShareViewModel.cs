/*
 * Lets the user pick stored documents and send them to one email address through IDocumentService.
 * The list is loaded once when the view model is built. The toggle command adds or removes
 * documents from a private selection and raises SelectedCount. Share checks the email, then the
 * selection, then calls the service under a preloader. On success it records an analytics event
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Sends the documents chosen to an email address through the server.
    /// </summary>
    public class DocumentShareViewModel : BaseViewModel, IAnalytical
    {
        private readonly IDocumentService _documentService;
        /// <summary>
        /// The selection is a separate list from Documents. Toggling does not change the displayed
        /// collection.
        /// </summary>
        private readonly List<Document> _selectedDocuments = new List<Document>();
        private readonly ICommand _toggleDocumentCommand;
        private readonly ICommand _shareCommand;
        private string _email = string.Empty;

        public DocumentShareViewModel(IDocumentService documentService)
        {
            _documentService = documentService;
            _toggleDocumentCommand = new MvxCommand<Document>(DoToggleDocumentCommand);
            _shareCommand = new MvxCommand(DoShareCommand);
            // The list is loaded in the constructor and not refreshed afterward.
            Documents = new ObservableCollection<Document>(_documentService.LoadDocumentsList());
        }

        public string AnalyticEvent
        {
            get { return Utility.Strings.AnalyticEvent.ShareDocumentsScreen; }
        }

        [UsedImplicitly]
        public ObservableCollection<Document> Documents { get; private set; }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        public int SelectedCount
        {
            get { return _selectedDocuments.Count; }
        }

        /// <summary>
        /// Chooses the document given, or unchooses it if it was chosen.
        /// </summary>
        [UsedImplicitly]
        public ICommand ToggleDocumentCommand
        {
            get { return _toggleDocumentCommand; }
        }

        [UsedImplicitly]
        public ICommand ShareCommand
        {
            get { return _shareCommand; }
        }

        private void DoToggleDocumentCommand(Document document)
        {
            // List.Remove returns false when the document was not chosen, and only then is it
            // added. Toggling the same document twice leaves the selection unchanged.
            if (!_selectedDocuments.Remove(document))
            {
                _selectedDocuments.Add(document);
            }
            // SelectedCount has no setter, so its change is raised by hand after each toggle.
            RaisePropertyChanged(() => SelectedCount);
        }

        private async void DoShareCommand()
        {
            try
            {
                // A null Email becomes empty, and surrounding spaces are removed before the
                // pattern check and before sending.
                var email = (Email ?? string.Empty).Trim();
                if (!RegExpression.Email.Match(email).Success)
                {
                    "Please enter a valid Email address".ToastAsync();
                    return;
                }
                // The email is checked before the selection, so with both wrong only the email
                // toast is shown.
                if (_selectedDocuments.Count == 0)
                {
                    "Please choose at least one document to share!".ToastAsync();
                    return;
                }
                var shared = await DialogServiceExtensions.ShowPreloaderAsync(
                    () => _documentService.ShareDocumentsWithUser(email, new List<Document>(_selectedDocuments)));
                // A false result leaves the screen open and shows no message from here.
                if (!shared)
                {
                    return;
                }
                MixPanelExtensions.TrackEvent(Utility.Strings.AnalyticEvent.SharedDocuments);
                DoCloseCommand();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
