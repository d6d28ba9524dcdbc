/*
 * Fills the MvvmCross IoC container for the core and starts the app. Initialize registers four
 * groups in a fixed order: data access, web contracts, services and business classes. It then
 * registers three daemons, builds a few singletons at once, and registers the start object that
 * chooses the first screen. Nearly every registration is lazy, so a class is built with
 * constructor injection on its first Resolve. Registration order therefore does not limit which
 * dependencies a class may take, as long as all are registered before that Resolve. The using
 * aliases keep the Web and DataBase variants of IDvirService and ILogHeaderService apart.
 */
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.AccessLayer.WebService;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Checkins;
using TELLALIX.Mobile.Core.BusinessLayer.Daemons;
using TELLALIX.Mobile.Core.BusinessLayer.Reports;
using TELLALIX.Mobile.Core.DataLayer;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.ViewModels;
using SharpRaven;
using DataBaseDvirService = TELLALIX.Mobile.Core.ServiceLayer.DataBase.DvirService;
using DataBaseLogHeaderService = TELLALIX.Mobile.Core.ServiceLayer.DataBase.LogHeaderService;
using IDataBaseDvirService = TELLALIX.Mobile.Core.ServiceLayer.DataBase.IDvirService;
using IDataBaseLogHeaderService = TELLALIX.Mobile.Core.ServiceLayer.DataBase.ILogHeaderService;
using IWebDvirService = TELLALIX.Mobile.Core.ServiceLayer.Web.IDvirService;
using IWebLogHeaderService = TELLALIX.Mobile.Core.ServiceLayer.Web.ILogHeaderService;
using WebDvirService = TELLALIX.Mobile.Core.ServiceLayer.Web.DvirService;
using WebLogHeaderService = TELLALIX.Mobile.Core.ServiceLayer.Web.LogHeaderService;

namespace TELLALIX.Mobile.Core
{
	/// <summary>
	///     The app: registers the core's classes under their interfaces, starts the daemons and the app start.
	///     The platform registers its own services (ServiceLayer/PlatformSpecific) before <see cref="Initialize"/>.
	/// </summary>
	public class App : MvxApplication
	{
		public override void Initialize()
		{
			// All four groups must be registered before any Resolve below. The resolved classes
			// pull in data access, contracts, services and business classes through their
			// constructors, and resolving earlier would meet interfaces that are not registered
			// yet.
			RegisterDataAccess();
			RegisterWebAccess();
			RegisterServices();
			RegisterBusiness();

			// The daemons are registered under their own class types, not under interfaces, so
			// AutoCheckinDaemon takes UserDaemon by its concrete type.
			Mvx.LazyConstructAndRegisterSingleton<UserDaemon, UserDaemon>();
			Mvx.LazyConstructAndRegisterSingleton<NetworkConnectionDaemon, NetworkConnectionDaemon>();
			Mvx.LazyConstructAndRegisterSingleton<AutoCheckinDaemon, AutoCheckinDaemon>();
			// Resolving here builds these singletons now instead of on first use. The returned
			// instances are dropped because the container keeps them. AutoCheckinDaemon hooks its
			// trip, logout and geofence handlers in its constructor, so without this call nothing
			// would react to geofence events until something else resolved it. Building it also
			// builds UserDaemon, which its constructor needs.
			Mvx.Resolve<ISignature>();
			Mvx.Resolve<NetworkConnectionDaemon>();
			Mvx.Resolve<AutoCheckinDaemon>();

			// IocConstruct builds CustomAppStart with its ISecurity injected, without registering
			// it. RegisterAppStart then hands it to MvvmCross, which calls its Start.
			RegisterAppStart(Mvx.IocConstruct<CustomAppStart>());
		}

		private static void RegisterDataAccess()
		{
			// Unlike the rest, both factories are created immediately and registered as instances.
			// Their paths are read from Settings at this moment, and the main database and the
			// atlas database each get their own factory.
			Mvx.RegisterSingleton<ISQLiteConnectionFactory>(new SQLiteConnectionFactory(Settings.DatabasePath));
			Mvx.RegisterSingleton<ISQLiteAtlasConnectionFactory>(new SQLiteAtlasConnectionFactory(Settings.AtlasDatabasePath));
			Mvx.LazyConstructAndRegisterSingleton<IUserDataAccess, UserDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<ILogEventDataAccess, LogEventDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<ILogHeaderDataAccess, LogHeaderDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IDailyLogHeaderDataAccess, DailyLogHeaderDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<ITripDataAccess, TripDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<ITripStopDataAccess, TripStopDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IPoiDataAccess, PoiDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<ITripCheckinDataAccess, TripCheckinDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IDvirDataAccess, DvirDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IDocumentDataAccess, DocumentDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IImageDataAccess, ImageDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<ISyncDataAccess, SyncDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IAtlasLocationDataAccess, AtlasLocationDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IAtlasCityDataAccess, AtlasCityDataAccess>();
			Mvx.LazyConstructAndRegisterSingleton<IAtlasTagDataAccess, AtlasTagDataAccess>();
		}

		private static void RegisterWebAccess()
		{
			// The V2 contracts take IRestApi and ILoggedUser in their constructors. ILoggedUser is
			// registered later, in RegisterBusiness, which works because none of them is built
			// before its first Resolve.
			Mvx.LazyConstructAndRegisterSingleton<IMvxJsonConverter, MvxJsonConverter>();
			Mvx.LazyConstructAndRegisterSingleton<IRestApi, RestApi>();
			Mvx.LazyConstructAndRegisterSingleton<IAccountContract, AccountContract>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverContract, DriverContract>();
			// ITripOrderContract and ITripOrderContractV2 are separate interfaces with separate
			// implementations, and both stay registered, so either can be injected.
			Mvx.LazyConstructAndRegisterSingleton<ITripOrderContract, TripOrderContract>();
			Mvx.LazyConstructAndRegisterSingleton<ITtsContract, TtsContract>();
			Mvx.LazyConstructAndRegisterSingleton<ILogEventContract, LogEventContract>();
			Mvx.LazyConstructAndRegisterSingleton<ILogHeaderContract, LogHeaderContract>();
			Mvx.LazyConstructAndRegisterSingleton<IDvirContract, DvirContract>();
			Mvx.LazyConstructAndRegisterSingleton<IDocumentContract, DocumentContract>();
			Mvx.LazyConstructAndRegisterSingleton<IImageContract, ImageContract>();
			Mvx.LazyConstructAndRegisterSingleton<ITripStopContractV2, TripStopContractV2>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverLocationContract, DriverLocationContract>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverCompanyContract, DriverCompanyContract>();
			Mvx.LazyConstructAndRegisterSingleton<ITripOrderContractV2, TripOrderContractV2>();
			Mvx.LazyConstructAndRegisterSingleton<IPoiContract, PoiContract>();
			Mvx.LazyConstructAndRegisterSingleton<ITripCheckinContract, TripCheckinContract>();
		}

		private static void RegisterServices()
		{
			// The factory overload creates the RavenClient only when IRavenClient is first
			// resolved, then keeps that one instance.
			Mvx.RegisterSingleton<IRavenClient>(() => new RavenClient());
			Mvx.LazyConstructAndRegisterSingleton<IErrorLogger, ErrorLogger>();
			Mvx.LazyConstructAndRegisterSingleton<IAuthorize, Authorize>();
			Mvx.LazyConstructAndRegisterSingleton<ITripOrderService, TripOrderService>();
			// The Web and DataBase variants are registered under their aliased interfaces, so each
			// consumer gets the variant of the namespace it imports. Pdf, which imports
			// ServiceLayer.Web, thus receives WebLogHeaderService.
			Mvx.LazyConstructAndRegisterSingleton<IWebLogHeaderService, WebLogHeaderService>();
			Mvx.LazyConstructAndRegisterSingleton<ICheckinService, CheckinService>();
			Mvx.LazyConstructAndRegisterSingleton<IWebDvirService, WebDvirService>();
			Mvx.LazyConstructAndRegisterSingleton<IChangeStatusService, ChangeStatusService>();
			Mvx.LazyConstructAndRegisterSingleton<IUserInfoService, UserInfoService>();
			Mvx.LazyConstructAndRegisterSingleton<ILogHeaderSyncService, LogHeaderSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<ILogEventSyncService, LogEventSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<ITripOrderSyncService, TripOrderSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<ITripStopSyncService, TripStopSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<IPoiSyncService, PoiSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<ITripCheckinSyncService, TripCheckinSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<IDvirSyncService, DvirSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<IDocumentSyncService, DocumentSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<IImageSyncService, ImageSyncService>();
			Mvx.LazyConstructAndRegisterSingleton<IDataBaseLogHeaderService, DataBaseLogHeaderService>();
			Mvx.LazyConstructAndRegisterSingleton<IDataBaseDvirService, DataBaseDvirService>();
			Mvx.LazyConstructAndRegisterSingleton<ISyncService, SyncService>();
			Mvx.LazyConstructAndRegisterSingleton<IDocumentService, DocumentService>();
			Mvx.LazyConstructAndRegisterSingleton<IImageService, ImageService>();
			Mvx.LazyConstructAndRegisterSingleton<ILogEventService, LogEventService>();
			Mvx.LazyConstructAndRegisterSingleton<ITripService, TripService>();
		}

		/// <summary>
		/// Business classes, including the ILoggedUser that the web contracts depend on.
		/// </summary>
		private static void RegisterBusiness()
		{
			Mvx.LazyConstructAndRegisterSingleton<IDvirDataLayer, DvirDataLayer>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverDataLayer, DriverDataLayer>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverLogsDataLayer, DriverLogsDataLayer>();
			Mvx.LazyConstructAndRegisterSingleton<ILogHeaderDataLayer, LogHeaderDataLayer>();
			Mvx.LazyConstructAndRegisterSingleton<ILoggedUser, LoggedUser>();
			Mvx.LazyConstructAndRegisterSingleton<ISecurity, Security>();
			Mvx.LazyConstructAndRegisterSingleton<IAutoLogin, AutoLogin>();
			Mvx.LazyConstructAndRegisterSingleton<ISynchronize, Synchronize>();
			// ISignature maps to SignatureDaemon. Initialize resolves it at once, so this daemon
			// is built at startup even though it is registered here and not with the other
			// daemons.
			Mvx.LazyConstructAndRegisterSingleton<ISignature, SignatureDaemon>();
			Mvx.LazyConstructAndRegisterSingleton<ICurrentLocation, CurrentLocation>();
			Mvx.LazyConstructAndRegisterSingleton<ICurrentTrip, CurrentTrip>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverTrips, DriverTrips>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverLogEvents, DriverLogEvents>();
			Mvx.LazyConstructAndRegisterSingleton<IDriverLogHeader, DriverLogHeader>();
			Mvx.LazyConstructAndRegisterSingleton<ILogSigning, LogSigning>();
			Mvx.LazyConstructAndRegisterSingleton<ILogAuditErrorService, LogAuditErrorService>();
			Mvx.LazyConstructAndRegisterSingleton<IRecapTable, RecapTable>();
			Mvx.LazyConstructAndRegisterSingleton<IManualCheckin, ManualCheckIn>();
			Mvx.LazyConstructAndRegisterSingleton<IAtlas, Atlas>();
			// The watcher that AutoCheckinDaemon registers trip stops with and listens to for
			// enter and exit events.
			Mvx.LazyConstructAndRegisterSingleton<IGeofenceWatcher, GeofenceWatcher>();
			Mvx.LazyConstructAndRegisterSingleton<IPdfReportModelGeneration, PdfReportModelGeneration>();
			Mvx.LazyConstructAndRegisterSingleton<IPdf, Pdf>();
			Mvx.LazyConstructAndRegisterSingleton<IInspection, Inspection>();
		}
	}
}
