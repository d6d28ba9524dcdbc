/*
 * Collects a new document's fields and its page pictures on this screen. It saves them through
 * IDocumentService under a preloader, then starts the document sync and closes. Init must run
 * first to set UserId. Pages are numbered in the order they are added.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Strings;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// A new document of the user: its fields and the pictures of its pages, stored and then sent by the sync.
    /// </summary>
    public class CreateDocumentViewModel : BaseViewModel
    {
        /// <summary>
        /// The service gets this whole view model and a copy of the pages when the document is
        /// saved.
        /// </summary>
        private readonly IDocumentService _documentService;
        private readonly ObservableCollection<DocumentPageViewModel> _pages = new ObservableCollection<DocumentPageViewModel>();
        private readonly ICommand _addPageCommand;
        private readonly ICommand _saveCommand;

        public CreateDocumentViewModel(IDocumentService documentService)
        {
            _documentService = documentService;
            _addPageCommand = new MvxCommand<string>(DoAddPageCommand);
            _saveCommand = new MvxCommand(DoSaveCommand);
        }

        public int UserId { get; private set; }

        public string DocumentType { get; set; }

        public decimal? Amount { get; set; }

        public decimal? Gallons { get; set; }

        public decimal? Odometer { get; set; }

        public decimal? ActualWeight { get; set; }

        public string Remarks { get; set; }

        public string SignatureName { get; set; }

        public int? TripOrderId { get; set; }

        [UsedImplicitly]
        public ObservableCollection<DocumentPageViewModel> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Adds the picture saved at the path given as the next page.
        /// </summary>
        [UsedImplicitly]
        public ICommand AddPageCommand
        {
            get { return _addPageCommand; }
        }

        [UsedImplicitly]
        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public void Init(int userId)
        {
            UserId = userId;
        }

        private void DoAddPageCommand(string imagePath)
        {
            // Numbers pages from 1 by the current count, so the third picture added gets
            // PageNumber 3.
            _pages.Add(new DocumentPageViewModel { PageNumber = _pages.Count + 1, ImgSrc = imagePath });
        }

        private async void DoSaveCommand()
        {
            try
            {
                // Saving with no pages shows a toast and stores nothing.
                if (!_pages.Any())
                {
                    "Please add at least one page.".ToastAsync();
                    return;
                }
                // The preloader stays shown while CreateNewDocument runs. A false result leaves
                // the screen open with an error toast.
                var created = await DialogServiceExtensions.ShowPreloaderAsync(
                    () => _documentService.CreateNewDocument(this, _pages.ToList()));
                if (!created)
                {
                    Message.SomeErrorOccuredTryLater.ToastAsync();
                    return;
                }
                // The sync is not awaited, so the screen closes while the upload may still be
                // running.
                _documentService.SyncDocumentsAsync().ConfigureAwait(false);
                DoCloseCommand();
            }
            catch (Exception ex)
            {
                // The handler is async void, so any failure is logged here instead of reaching the
                // caller.
                ex.Log();
            }
        }
    }
}
