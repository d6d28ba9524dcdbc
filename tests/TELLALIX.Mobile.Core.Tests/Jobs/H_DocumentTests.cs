/*
 * Tests the documents screens against the in-process server. A helper creates a document and
 * uploads its page images as another device would, and another opens the list and waits for it to
 * load. The tests check the listing order and opening a page, creating a document from a photo and
 * sending it with its page, deleting a document, and sharing one by email. The mail that is sent
 * is read from the backend's console output.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;
using Document = TELLALIX.Mobile.Core.Entities.DTO.Document;
using Image = TELLALIX.Mobile.Core.Entities.DTO.Image;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class H_DocumentTests
    {
        /// <summary>
        /// Builds a small image body whose last byte is the page number, so every page has
        /// different bytes.
        /// </summary>
        private static byte[] Picture(int page) => new byte[] { 0x89, 0x50, 0x4E, 0x47, (byte)page };

        /// <summary>A document with its pages, put on the server as another device of the driver would.</summary>
        private static Document OnServer(AppHarness app, string type, int pages = 1)
        {
            var user = Mvx.Resolve<ILoggedUser>().User;
            // The document is created on the server only, so the app first learns of it when it
            // loads the list.
            var doc = Mvx.Resolve<IDocumentContract>().Create(new Document
                { Guid = Guid.NewGuid(), UserId = user.Id, DocumentType = type, Date = DateTime.UtcNow, CreatedAt = DateTime.UtcNow });
            for (var page = 1; page <= pages; page++)
            {
                // Page files go into the harness data folder and are named by type and page, such
                // as Bill2.png.
                var file = Path.Combine(app.DataFolder, type + page + ".png");
                File.WriteAllBytes(file, Picture(page));
                Mvx.Resolve<IImageContract>().UploadImage(new Image
                    { Guid = Guid.NewGuid(), UserId = user.Id, DocumentId = doc.Id, PageNumber = page, LocalPath = file, ImageType = "Other" });
            }
            return doc;
        }

        /// <summary>
        /// Opens the list and returns only once the documents have finished loading.
        /// </summary>
        private static DocumentListViewModel Documents(AppHarness app, MainViewModel main)
        {
            main.ShowDocuments();
            var list = app.Screen<DocumentListViewModel>();
            AppHarness.Until(() => !list.DocumentsLoading);
            return list;
        }

        [Fact]
        public void H1_DocumentsOfTheServerAreListedAndOpenWithTheirPages()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            OnServer(app, "Bill", 2);
            var doc = OnServer(app, "Receipt");

            var list = Documents(app, main);
            // The document created later comes first.
            Assert.Equal(new[] { "Receipt", "Bill" }, list.Documents.Select(d => d.DocumentType));
            list.ShowDocumentCommand.Execute(list.Documents[0]);

            var opened = app.Screen<DocumentViewModel>();
            Assert.Equal(doc.Id, opened.Document.Id);
            // The opened Receipt has one page.
            Assert.Equal(1, opened.PageCount);
            AppHarness.Until(() => opened.Url != null);
            // Downloading the page's URL returns exactly the bytes uploaded for page 1.
            Assert.Equal(Picture(1), new HttpClient().GetByteArrayAsync(opened.Url).Result);
        }

        [Fact]
        public void H2_ADocumentMadeFromPhotosIsStoredAndSentWithItsPages()
        {
            var app = new AppHarness();
            Documents(app, app.SignUp());
            // The top menu view model is built through the IoC container rather than navigated to.
            Mvx.IocConstruct<DocumentTopMenuViewModel>().CreateDocument.Execute(null);
            var create = app.Screen<CreateDocumentViewModel>();
            create.DocumentType = "Fuel";
            create.Amount = 120.5m;
            create.SaveCommand.Execute(null);
            // Saving with no pages is refused with this message.
            AppHarness.Until(() => app.Output.ToString().Contains("Please add at least one page."));

            var photo = Path.Combine(app.DataFolder, "page1.png");
            File.WriteAllBytes(photo, Picture(1));
            // The page is added by its file path.
            create.AddPageCommand.Execute(photo);
            create.SaveCommand.Execute(null);

            app.Screen<DocumentListViewModel>();
            var server = Mvx.Resolve<IDocumentContract>();
            AppHarness.Until(() => server.Index().Any(d => d.DocumentType == "Fuel"));
            var sent = server.Index().Single(d => d.DocumentType == "Fuel");
            // The amount reaches the server unchanged.
            Assert.Equal(120.5m, sent.Amount);
            var pages = Mvx.Resolve<IImageContract>();
            AppHarness.Until(() => pages.Index().Any(i => i.DocumentId == sent.Id));
            // The single page is sent as page 1 of that document.
            Assert.Equal(1, pages.Index().Single(i => i.DocumentId == sent.Id).PageNumber);
        }

        [Fact]
        public void H3_ADeletedDocumentLeavesTheListAndTheServer()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            var doc = OnServer(app, "Invoice");
            var list = Documents(app, main);

            list.DeleteDocumentCommand.Execute(list.Documents.Single(d => d.Id == doc.Id));

            // The document leaves the list and the local store right away; only the server delete
            // is waited for.
            Assert.Empty(list.Documents);
            Assert.Null(Mvx.Resolve<IDocumentDataAccess>().Select(doc.Id));
            AppHarness.Until(() => Mvx.Resolve<IDocumentContract>().Index().All(d => d.Id != doc.Id));
        }

        [Fact]
        public void H4_ChosenDocumentsAreSharedByEmail()
        {
            var app = new AppHarness();
            var main = app.SignUp();
            OnServer(app, "Bill of lading");
            Documents(app, main);
            Mvx.IocConstruct<DocumentTopMenuViewModel>().ShareDocument.Execute(null);
            var share = app.Screen<DocumentShareViewModel>();

            share.ToggleDocumentCommand.Execute(share.Documents.Single());
            // An address with no dot in its domain is refused.
            share.Email = "dispatch@example";
            share.ShareCommand.Execute(null);
            AppHarness.Until(() => app.Output.ToString().Contains("Please enter a valid Email address"));

            // Console output is redirected to capture the backend's mail log; the finally block
            // puts the original writer back.
            var console = Console.Out;
            var server = new StringWriter(); // the backend runs in this process: its console is the tests'
            Console.SetOut(server);
            try
            {
                share.Email = "dispatch@example.com";
                share.ShareCommand.Execute(null);

                app.Screen<DocumentListViewModel>();
                AppHarness.Until(() => app.Output.ToString().Contains("Successfully shared 1 document with dispatch@example.com"));
            }
            finally
            {
                Console.SetOut(console);
            }
            // The mail lists each shared document with its page count on its own indented line.
            Assert.Contains("[mail] To: dispatch@example.com; Subject: Shared documents" + Environment.NewLine + "  Bill of lading (pages: 1)", server.ToString());
        }
    }
}
