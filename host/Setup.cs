/*
 * Start gets the text host running. It creates the data folder and points Settings at the backend
 * and at the two database files. On first run it fills the place database from a JSON sample. It
 * then registers a text presenter and console-backed services in the Mvx container, and only after
 * that initializes and starts the App. Order matters: Settings and the atlas file must be ready
 * before the app starts. Services whose constructors resolve other services are registered as
 * factories, so those services need only exist by the time the factory first runs.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELLALIX.Mobile.Core;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Stubs.Platform;

namespace TELLALIX.Host
{
    /// <summary>
    ///     The Android side's part of the start: points Settings at the backend, registers the platform
    ///     stand-ins and the presenter, creates the app and starts it.
    /// </summary>
    public class Setup
    {
        private const string Version = "1.0";

        public string BackendUrl { get; set; } = "http://127.0.0.1:5080";

        /// <summary>Folder of the databases, the configuration file and the app's files.</summary>
        public string DataFolder { get; set; } = "data";

        /// <summary>
        /// The starting device position handed to LocationService, which can later be moved with
        /// MoveTo.
        /// </summary>
        public double Latitude { get; set; } = 27.951;

        public double Longitude { get; set; } = -82.457;

        /// <summary>
        /// Input and Output are read only inside Start, so replacing them afterwards does not reach
        /// the services built there.
        /// </summary>
        public TextReader Input { get; set; } = Console.In;

        public TextWriter Output { get; set; } = Console.Out;

        public TextPresenter Start()
        {
            // The folder must exist before FillAtlas opens a SQLite file in it. CreateDirectory
            // does nothing when it is already there.
            Directory.CreateDirectory(DataFolder);
            Settings.Url = BackendUrl + "/api/v1";
            Settings.VersionedUrl = BackendUrl + "/api";
            Settings.DatabasePath = Path.Combine(DataFolder, "tellalix.db3");
            Settings.AtlasDatabasePath = Path.Combine(DataFolder, "atlas.db3");
            // Runs before the app starts, so the atlas database already holds its schema and
            // sample rows when the app first reads it.
            FillAtlas(Settings.AtlasDatabasePath, Path.Combine(AppContext.BaseDirectory, "atlas.json"));

            // Calls the static RegisterPackages through reflection with no arguments, before any
            // service or the app is created.
            typeof(Java.Interop.TypeManager).Assembly.GetType("Java.Interop.__TypeRegistrations")
                .GetMethod("RegisterPackages").Invoke(null, null);

            Mvx.Reset();
            var presenter = new TextPresenter(Output);
            // The same presenter is the dispatcher, the value Start returns, and the owner of the
            // ShowMenu and HideMenu callbacks given to the menu service below.
            Mvx.RegisterSingleton<IMvxViewDispatcher>(presenter);
            Mvx.RegisterSingleton<IAppConfigurationService>(new AppConfigurationService(DataFolder, 1));
            // This works only because the configuration service was registered on the line above.
            // It stores the same Version string that VersionInfo gets.
            Mvx.Resolve<IAppConfigurationService>().SetString(ConfigurationServiceKeys.AppVersion, Version);
            Mvx.RegisterSingleton<IFileService>(new FileService(DataFolder));
            Mvx.RegisterSingleton<IToolService>(new ToolService(BackendUrl, TimeSpan.FromSeconds(30), Output));
            Mvx.RegisterSingleton<IGeocoder>(new Geocoder(Path.Combine(AppContext.BaseDirectory, "places.csv")));
            Mvx.RegisterSingleton<IDialogService>(new DialogService(Input, Output));
            Mvx.RegisterSingleton<ITimeZoneDialogService>(new TimeZoneDialogService(Input, Output));
            Mvx.RegisterSingleton<IPdfGenerator>(new PdfGenerator());
            Mvx.RegisterSingleton<IEncryption>(new Encryption("tellalix"));
            Mvx.RegisterSingleton<ISettingsMenuService>(new SettingsMenuService(Output, presenter.ShowMenu, presenter.HideMenu));
            Mvx.RegisterSingleton<ITextToSpeachService>(new TextToSpeachService(Output));
            Mvx.RegisterSingleton<IVersionInfo>(new VersionInfo(Version));
            Mvx.RegisterSingleton<IMixPanelAnaliticService>(new MixPanelAnaliticService(Output));
            Mvx.RegisterSingleton<ICrashlyticsLogger>(new CrashlyticsLogger(Output));
            Mvx.RegisterSingleton<IAtlasLocationImageFactory>(new AtlasLocationImageFactory());
            Mvx.RegisterSingleton<ILog>(new Log(Output));
            // A factory, so ILoggedUser is resolved only when ITimeZoneService is first resolved,
            // not at registration.
            Mvx.RegisterSingleton<ITimeZoneService>(() => new TimeZoneService(Mvx.Resolve<ILoggedUser>()));
            // Latitude and Longitude are read when this factory runs, which is the resolve after
            // app.Initialize below, not here.
            Mvx.RegisterSingleton<ILocationService>(() => new LocationService(Mvx.Resolve<ICurrentLocation>(), Latitude, Longitude));
            Mvx.RegisterSingleton<INotificationManager>(() => new NotificationManager(Mvx.Resolve<IRecapTable>(), Output));

            var app = new App();
            app.Initialize();
            Mvx.Resolve<ILocationService>(); // the device's position reaches ICurrentLocation from the start, as the location provider's does
            app.AppStart.Start();
            return presenter;
        }

        /// <summary>A new place database gets the sample places, cities and tags of the file (table: rows of column values).</summary>
        private static void FillAtlas(string path, string sample)
        {
            // The sample is read only for a missing file. An existing database, however filled, is
            // left as it is.
            if (File.Exists(path))
                return;
            using (var db = new SQLite.SQLiteConnection(path))
            {
                // Schema is split into single statements at each ';', dropping the blank piece
                // that follows a trailing semicolon.
                foreach (var statement in SQLiteAtlasConnectionFactory.Schema.Split(';').Where(s => !string.IsNullOrWhiteSpace(s)))
                    db.Execute(statement);
                // Each top-level property names a table, and each object in its array is one row.
                // For example, {"Cities":[{"Id":1,"Name":"Tampa"}]} runs INSERT INTO Cities (Id,
                // Name) VALUES (?, ?) with 1 and "Tampa". Rows may differ in columns, since every
                // row builds its own statement.
                foreach (var table in JObject.Parse(File.ReadAllText(sample)).Properties())
                    foreach (var row in table.Value.Cast<JObject>().Select(r => r.Properties().ToList()))
                        db.Execute($"INSERT INTO {table.Name} ({string.Join(", ", row.Select(c => c.Name))}) VALUES ({string.Join(", ", row.Select(c => "?"))})",
                            row.Select(c => ((JValue)c.Value).Value).ToArray());
            }
        }
    }
}
