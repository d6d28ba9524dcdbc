/*
 * Shows the signed-in driver's stored documents, then, when online, syncs with the server and
 * reloads the list. Refresh runs on Init and through RefreshCommand. DocumentsLoading is true for
 * the whole refresh, and the finally block always clears it. Show opens DocumentViewModel for one
 * document, and delete removes it from the store and the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Strings;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// The driver's documents: local ones first, then those the sync brings; open or delete one.
    /// </summary>
    public class DocumentListViewModel : BaseViewModel
    {
        private readonly IDocumentService _documentService;
        private readonly ILoggedUser _loggedUser;
        private readonly ICommand _showDocumentCommand;
        private readonly ICommand _deleteDocumentCommand;
        private readonly ICommand _refreshCommand;
        /// <summary>
        /// The refresh replaces the whole collection instead of changing its items, so the
        /// Documents setter must raise its change for bindings to see the new list.
        /// </summary>
        private ObservableCollection<Document> _documents = new ObservableCollection<Document>();
        private bool _documentsLoading;

        public DocumentListViewModel(IDocumentService documentService, ILoggedUser loggedUser)
        {
            _documentService = documentService;
            _loggedUser = loggedUser;
            _showDocumentCommand = new MvxCommand<Document>(DoShowDocumentCommand);
            _deleteDocumentCommand = new MvxCommand<Document>(DoDeleteDocumentCommand);
            _refreshCommand = new MvxCommand(DoRefreshCommand);
        }

        [UsedImplicitly]
        public ObservableCollection<Document> Documents
        {
            get { return _documents; }
            set
            {
                _documents = value;
                RaisePropertyChanged(() => Documents);
            }
        }

        public bool DocumentsLoading
        {
            get { return _documentsLoading; }
            set
            {
                _documentsLoading = value;
                RaisePropertyChanged(() => DocumentsLoading);
            }
        }

        [UsedImplicitly]
        public ICommand ShowDocumentCommand
        {
            get { return _showDocumentCommand; }
        }

        [UsedImplicitly]
        public ICommand DeleteDocumentCommand
        {
            get { return _deleteDocumentCommand; }
        }

        [UsedImplicitly]
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        public void Init()
        {
            DoRefreshCommand();
        }

        /// <summary>
        /// Async void, so callers do not wait. Every failure ends in the catch, and the finally
        /// block clears the loading flag on every path, including the early return when offline.
        /// </summary>
        private async void DoRefreshCommand()
        {
            try
            {
                DocumentsLoading = true;
                // The local list is shown before any network call, so offline users still see
                // their stored documents.
                Documents = new ObservableCollection<Document>(_documentService.LoadDocumentsList());
                if (!await IsInternetConnectionAvailableAsync())
                {
                    Message.CannotLoadNewDocumentsInternetUnavailable.ToastAsync();
                    return;
                }
                // When the sync fails, a toast is shown, but the list is still reloaded on the
                // next line with whatever the store now holds.
                if (!await _documentService.SyncDocumentsAsync())
                {
                    Message.ErrorOccuredDuringDocumentsLoadTryLater.ToastAsync();
                }
                Documents = new ObservableCollection<Document>(_documentService.LoadDocumentsList());
            }
            catch (Exception ex)
            {
                ex.Log();
                Message.ErrorOccuredDuringDocumentsLoadTryLater.ToastAsync();
            }
            finally
            {
                DocumentsLoading = false;
            }
        }

        private void DoShowDocumentCommand(Document document)
        {
            // The names userId and entityId match the parameters of DocumentViewModel.Init.
            DoShowViewModel<DocumentViewModel>(new { userId = _loggedUser.User.Id, entityId = document.Id });
        }

        private void DoDeleteDocumentCommand(Document document)
        {
            try
            {
                // The document is removed from the store first. If that throws, the list keeps the
                // row and the error is only logged.
                _documentService.DeleteDocument(document.Id);
                Documents.Remove(document);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
