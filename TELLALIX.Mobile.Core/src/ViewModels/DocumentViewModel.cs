/*
 * Loads one document from the local list by its id and owner, then its page count, and, when
 * online, the public address of its pages. Init must run before DeleteCommand, because delete uses
 * the Document it set. Each property raises its change, so bindings update as each value arrives.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Strings;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// One document of a user: its fields, its page count and the address of its pages online.
    /// </summary>
    public class DocumentViewModel : BaseViewModel
    {
        private readonly IDocumentService _documentService;
        private readonly IImageService _imageService;
        private readonly ICommand _deleteCommand;
        private Document _document;
        private int _pageCount;
        private string _url;

        public DocumentViewModel(IDocumentService documentService, IImageService imageService)
        {
            _documentService = documentService;
            _imageService = imageService;
            _deleteCommand = new MvxCommand(DoDeleteCommand);
        }

        public Document Document
        {
            get { return _document; }
            private set
            {
                _document = value;
                RaisePropertyChanged(() => Document);
            }
        }

        public int PageCount
        {
            get { return _pageCount; }
            private set
            {
                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        public string Url
        {
            get { return _url; }
            private set
            {
                _url = value;
                RaisePropertyChanged(() => Url);
            }
        }

        [UsedImplicitly]
        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
        }

        public async void Init(int userId, int entityId)
        {
            try
            {
                // Both the id and the user must match. An existing id that belongs to another user
                // gives the same error toast as a missing one.
                Document = _documentService.LoadDocumentsList()
                    .FirstOrDefault(x => x.Id == entityId && x.UserId == userId);
                if (Document == null)
                {
                    Message.ErrorOccuredDuringDocumentsLoadTryLater.ToastAsync();
                    return;
                }
                // The page count is read only after the document is found.
                PageCount = _documentService.GetPageCount(entityId);
                // Offline, Url stays null and no error is shown.
                if (await IsInternetConnectionAvailableAsync())
                {
                    // GetPublicUrl runs on a task-pool thread, and Url is set after it finishes.
                    Url = await Task.Factory.StartNew(() => _imageService.GetPublicUrl(entityId));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DoDeleteCommand()
        {
            try
            {
                // If Init found no document, Document is null here. The exception is logged and
                // the screen stays open.
                _documentService.DeleteDocument(Document.Id);
                DoCloseCommand();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
