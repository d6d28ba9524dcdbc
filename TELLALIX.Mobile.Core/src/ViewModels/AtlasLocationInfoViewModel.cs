/*
 * Extends the short location view with every detail the location record carries, each paired with
 * a visibility flag. The InitData override runs the base first, so the entity, name and
 * coordinates are set. It then turns each raw column into display text with GetYesNo or
 * GetEmptyOrValue and decides its visibility with LabelVisible. Four commands act on the loaded
 * data: showing a satellite map, opening weather for the postal code, opening the web site, and
 * starting feedback that carries the name and coordinates.
 */
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using JetBrains.Annotations;
using Cirrious.MvvmCross.ViewModels;
using System.Globalization;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.ViewModels
{
	/// <summary>
	/// Inherits Init, so navigating with a locationId fills both the base fields and the details
	/// below.
	/// </summary>
	public class AtlasLocationInfoViewModel : AtlasLocationInfoShortViewModel
	{
		private readonly ICommand _showOnMapCommand;
		private readonly ICommand _showWeatherCommand;
		private readonly ICommand _showOnWebCommand;
		private readonly ICommand _sendFeedbackCommand;
		private bool _atmVisible;
		private bool _parkingVisible;
		private bool _overnightParkingVisible;
		private bool _parkingNotesVisible;
		private bool _bulkDefVisible;
		private bool _cngVisible;
		private bool _cngFastFillVisible;
		private bool _dieselPumpsVisible;
		private bool _exitVisible;
		private bool _facilitiesVisible;
		private bool _faxVisible;
		private bool _fuelLanesVisible;
		private bool _interstateVisible;
		private bool _notesVisible;
		private bool _notes2Visible;
		private bool _scalesVisible;
		private bool _serviceBaysVisible;
		private bool _showersVisible;
		private bool _tireRepairVisible;
		private bool _truckWashVisible;
		/// <summary>
		/// True when either notes line is visible.
		/// </summary>
		private bool _hasAnyNotes;
		private bool _reserveNumberVisible;

		private string _parking = string.Empty;
		private string _atm = string.Empty;
		private string _overnightParking = string.Empty;
		private string _parkingNotes = string.Empty;
		private string _postalCode = string.Empty;
		/// <summary>
		/// Comes from the same Website column as the base Url, but trimmed. The web command reads
		/// this copy.
		/// </summary>
		private string _webSite = string.Empty;
		private string _bulkDef = string.Empty;
		private string _cng = string.Empty;
		private string _cngFastFill = string.Empty;
		private string _dieselPumps = string.Empty;
		private string _exit = string.Empty;
		private string _facilities = string.Empty;
		private string _fax = string.Empty;
		private string _fuelLanes = string.Empty;
		private string _interstate = string.Empty;
		private string _notes = string.Empty;
		private string _notes2 = string.Empty;
		private string _scales = string.Empty;
		private string _serviceBays = string.Empty;
		private string _showers = string.Empty;
		private string _tireRepair = string.Empty;
		private string _truckWash = string.Empty;
		private string _reserveNumber;
		private string _recentPrice;
		private bool _recentPriceVisible;
		
		public AtlasLocationInfoViewModel(IAtlasLocationDataAccess atlasLocationDataAccess, IToolService toolService, ICurrentLocation currentLocation)
			: base(atlasLocationDataAccess, toolService, currentLocation)
		{
			_showOnMapCommand = new MvxCommand(DoShowOnMapCommand);
			_showWeatherCommand = new MvxCommand(DoShowWeatherCommand);
			_showOnWebCommand = new MvxCommand(DoShowOnWebCommand);
			_sendFeedbackCommand = new MvxCommand(DoSendFeedbackCommand);
		}

		[UsedImplicitly]
		public ICommand ShowOnMapCommand
		{
			get { return _showOnMapCommand; }
		}

		[UsedImplicitly]
		public ICommand ShowWeatherCommand
		{
			get { return _showWeatherCommand; }
		}

		[UsedImplicitly]
		public ICommand ShowOnWebCommand
		{
			get { return _showOnWebCommand; }
		}

		[UsedImplicitly]
		public ICommand SendFeedbackCommand
		{
			get { return _sendFeedbackCommand; }
		}

		[UsedImplicitly]
		public string Parking
		{
			get { return _parking; }
		}

		[UsedImplicitly]
		public string OvernightParking
		{
			get { return _overnightParking; }
		}

		[UsedImplicitly]
		public string ParkingNotes
		{
			get { return _parkingNotes; }
		}

		[UsedImplicitly]
		public string Atm
		{
			get { return _atm; }
		}

		[UsedImplicitly]
		public string BulkDef
		{
			get { return _bulkDef; }
		}

		[UsedImplicitly]
		public string Cng
		{
			get { return _cng; }
		}

		[UsedImplicitly]
		public string CngFastFill
		{
			get { return _cngFastFill; }
		}

		[UsedImplicitly]
		public string DieselPumps
		{
			get { return _dieselPumps; }
		}

		[UsedImplicitly]
		public string Exit
		{
			get { return _exit; }
		}

		[UsedImplicitly]
		public string Facilities
		{
			get { return _facilities; }
		}

		[UsedImplicitly]
		public string Fax
		{
			get { return _fax; }
		}

		[UsedImplicitly]
		public string FuelLanes
		{
			get { return _fuelLanes; }
		}

		[UsedImplicitly]
		public string Interstate
		{
			get { return _interstate; }
		}

		[UsedImplicitly]
		public string Notes
		{
			get { return _notes; }
		}

		[UsedImplicitly]
		public string Notes2
		{
			get { return _notes2; }
		}

		[UsedImplicitly]
		public string Scales
		{
			get { return _scales; }
		}

		[UsedImplicitly]
		public string ServiceBays
		{
			get { return _serviceBays; }
		}

		[UsedImplicitly]
		public string Showers
		{
			get { return _showers; }
		}

		[UsedImplicitly]
		public string TireRepair
		{
			get { return _tireRepair; }
		}

		[UsedImplicitly]
		public string TruckWash
		{
			get { return _truckWash; }
		}

		#region Visibility properties

		[UsedImplicitly]
		public bool AtmVisible
		{
			get { return _atmVisible; }
		}

		[UsedImplicitly]
		public bool ParkingVisible
		{
			get { return _parkingVisible; }
		}

		[UsedImplicitly]
		public bool OvernightParkingVisible
		{
			get { return _overnightParkingVisible; }
		}

		[UsedImplicitly]
		public bool ParkingNotesVisible
		{
			get { return _parkingNotesVisible; }
		}

		[UsedImplicitly]
		public bool BulkDefVisible
		{
			get { return _bulkDefVisible; }
		}

		[UsedImplicitly]
		public bool CngVisible
		{
			get { return _cngVisible; }
		}

		[UsedImplicitly]
		public bool CngFastFillVisible
		{
			get { return _cngFastFillVisible; }
		}

		[UsedImplicitly]
		public bool DieselPumpsVisible
		{
			get { return _dieselPumpsVisible; }
		}

		[UsedImplicitly]
		public bool ExitVisible
		{
			get { return _exitVisible; }
		}

		[UsedImplicitly]
		public bool FacilitiesVisible
		{
			get { return _facilitiesVisible; }
		}

		[UsedImplicitly]
		public bool FaxVisible
		{
			get { return _faxVisible; }
		}

		[UsedImplicitly]
		public bool FuelLanesVisible
		{
			get { return _fuelLanesVisible; }
		}

		[UsedImplicitly]
		public bool InterstateVisible
		{
			get { return _interstateVisible; }
		}

		[UsedImplicitly]
		public bool NotesVisible
		{
			get { return _notesVisible; }
		}

		[UsedImplicitly]
		public bool Notes2Visible
		{
			get { return _notes2Visible; }
		}

		[UsedImplicitly]
		public bool ScalesVisible
		{
			get { return _scalesVisible; }
		}

		[UsedImplicitly]
		public bool ServiceBaysVisible
		{
			get { return _serviceBaysVisible; }
		}

		[UsedImplicitly]
		public bool ShowersVisible
		{
			get { return _showersVisible; }
		}

		[UsedImplicitly]
		public bool TireRepairVisible
		{
			get { return _tireRepairVisible; }
		}

		[UsedImplicitly]
		public bool TruckWashVisible
		{
			get { return _truckWashVisible; }
		}

		[UsedImplicitly]
		public bool HasAnyNotes
		{
			get { return _hasAnyNotes; }
		}

		public bool ReserveNumberVisible
		{
			get { return _reserveNumberVisible; }
		}

		public string ReserveNumber
		{
			get { return _reserveNumber; }
		}

		#endregion

		/// <summary>
		/// The null check is repeated because the return in the base only ends the base method. A
		/// missing location leaves every detail empty and every flag false.
		/// </summary>
		protected override void InitData(AtlasLocation location)
		{
			base.InitData(location);
			if (location == null)
			{ return; }

			//Details
			_webSite = GetEmptyOrValue(location.Website);
			_postalCode = GetEmptyOrValue(location.PostalCode);

			// Parking and overnight parking pass a null pattern, so "No" is not hidden. GetYesNo
			// always returns "Yes" or "No", which makes both flags true once a location loads.
			_parking = GetYesNo(location.ParkingSpaces);
			_parkingVisible = LabelVisible(_parking, null);

			_overnightParking = GetYesNo(location.OverNightParking);
			_overnightParkingVisible = LabelVisible(_overnightParking, null);

			// Parking notes are used untrimmed. With the null pattern, any non-empty text is
			// shown, including "No".
			_parkingNotes = location.ParkingNotes;
			_parkingNotesVisible = LabelVisible(_parkingNotes, null);

			// The Yes/No rows below hide the "No" case. For example "3" becomes "Yes" and is
			// shown, while "0", "-2", "x" or empty become "No" and are hidden.
			_atm = GetYesNo(location.Atm);
			_atmVisible = LabelVisible(_atm, "No");

			_bulkDef = GetYesNo(location.BulkDef);
			_bulkDefVisible = LabelVisible(_bulkDef, "No");

			_cng = GetYesNo(location.Cng);
			_cngVisible = LabelVisible(_cng, "No");

			_cngFastFill = GetYesNo(location.CngFastFill);
			_cngFastFillVisible = LabelVisible(_cngFastFill, "No");

			_dieselPumps = GetYesNo(location.DieselPumps);
			_dieselPumpsVisible = LabelVisible(_dieselPumps, "No");

			_dieselPumps = GetYesNo(location.DieselPumps);
			_dieselPumpsVisible = LabelVisible(_dieselPumps, "No");

			// The free-text rows are trimmed first. Whitespace-only input becomes empty and is
			// hidden, and a value that reads exactly "No" after trimming is hidden too.
			_exit = GetEmptyOrValue(location.Exit);
			_exitVisible = LabelVisible(_exit, "No");

			_facilities = GetEmptyOrValue(location.Facilities);
			_facilitiesVisible = LabelVisible(_facilities, "No");

			_fax = GetEmptyOrValue(location.Fax);
			_faxVisible = LabelVisible(_fax, "No");

			// Lanes are reduced to Yes/No, so a count such as "4" is shown only as "Yes".
			_fuelLanes = GetYesNo(location.Fuellanes);
			_fuelLanesVisible = LabelVisible(_fuelLanes, "No");

			_interstate = GetEmptyOrValue(location.Interstate);
			_interstateVisible = LabelVisible(_interstate, "No");

			_notes = GetEmptyOrValue(location.Notes);
			_notesVisible = LabelVisible(_notes, "No");

			_notes2 = GetEmptyOrValue(location.Notes2);
			_notes2Visible = LabelVisible(_notes2, "No");

			_scales = GetYesNo(location.Scales);
			_scalesVisible = LabelVisible(_scales, "No");

			_serviceBays = GetYesNo(location.ServiceBays);
			_serviceBaysVisible = LabelVisible(_serviceBays, "No");

			_showers = GetYesNo(location.Showers);
			_showersVisible = LabelVisible(_showers, "No");

			_tireRepair = GetYesNo(location.TireRepair);
			_tireRepairVisible = LabelVisible(_tireRepair, "No");

			_truckWash = GetYesNo(location.TruckWash);
			_truckWashVisible = LabelVisible(_truckWash, "No");

			// Computed after both notes flags are set, since it reads them.
			_hasAnyNotes = _notesVisible || _notes2Visible;

			_reserveNumber = GetEmptyOrValue(location.ReserveNumber);
			_reserveNumberVisible = LabelVisible(_reserveNumber, "No");

			// Loaded and flagged like the other free-text rows.
			_recentPrice = GetEmptyOrValue(location.RecentPrice);
			_recentPriceVisible = LabelVisible(_recentPrice, "No");

		}

		/// <summary>
		/// Empty or null text is never visible. Otherwise, a non-null pattern that equals the text
		/// exactly (ordinal and case-sensitive) yields visibleOnPattern. For example, ("No", "No")
		/// is hidden, ("no", "No") is shown and ("No", null) is shown. Every call in this class
		/// keeps visibleOnPattern at false.
		/// </summary>
		private static bool LabelVisible(string str, string pattern = "No", bool visibleOnPattern = false)
		{
			bool result = !string.IsNullOrEmpty(str);
			if (result && pattern != null)
			{
				bool patternExists = str == pattern;
				if (patternExists)
				{ result = visibleOnPattern; }
			}
			return result;
		}

		/// <summary>
		/// Only a string that int.TryParse reads as a positive integer gives "Yes". Null, empty,
		/// non-numeric, decimal such as "2.5", zero and negative values all give "No".
		/// </summary>
		private static string GetYesNo(string str)
		{
			string answer = "No";
			if (string.IsNullOrEmpty(str))
			{ return answer; }
			if (int.TryParse(str, out int i) && i > 0)
			{ answer = "Yes"; }
			return answer;
		}

		/// <summary>
		/// Null becomes empty, so the properties filled through here never return null.
		/// </summary>
		private static string GetEmptyOrValue(string str)
		{
			return string.IsNullOrEmpty(str) ? string.Empty : str.Trim();
		}

		/// <summary>
		/// Builds the coordinates from the stored entity, not from LatLng. It does nothing if no
		/// location was loaded.
		/// </summary>
		private void DoShowOnMapCommand()
		{
			AtlasLocation location = AtlasLocation;
			if (location == null)
			{ return; }
			Entities.DTO.Location latLng = new Entities.DTO.Location
			{
				Lat = location.Latitude,
				Lng = location.Longtitude
			};
			ToolService.ShowOnExternalMap(latLng, MapType.Satellite);
		}

		/// <summary>
		/// The URL is the configured weather base plus a slash and the trimmed postal code. For
		/// example, postal code "12345" gives "{WeatherUrl}/12345".
		/// </summary>
		private void DoShowWeatherCommand()
		{
			string postalCode = _postalCode;
			if (string.IsNullOrEmpty(postalCode))
			{
				"Current agent does not set postal code.".ToastAsync();
				return;
			}
			string url = $"{Settings.WeatherUrl}/{postalCode}";
			ShowWebView(url);
		}

		/// <summary>
		/// Opens the trimmed Website value in the in-app web view, or shows a toast when it is
		/// empty.
		/// </summary>
		private void DoShowOnWebCommand()
		{
			string webSite = _webSite;
			if (string.IsNullOrEmpty(webSite))
			{
				"Current agent does not set web site.".ToastAsync();
				return;
			}
			ShowWebView(webSite);
		}

		/// <summary>
		/// Passes the address to WebViewModel as a navigation parameter named url.
		/// </summary>
		private void ShowWebView(string url)
		{
			DoShowViewModel<WebViewModel>(new { url = url });
		}

		/// <summary>
		/// Coordinates are formatted with the invariant culture, so the decimal separator is always
		/// a dot. Lat 40.5 and Lng -73.25 give "Coordinates: 40.5, -73.25". When LatLng is null or
		/// IsDefined returns false, the line reads "Coordinates: , ".
		/// </summary>
		private void DoSendFeedbackCommand()
		{
			Entities.DTO.Location location = LatLng;
			bool defined = location != null && location.IsDefined();
			string latitude = defined ? location.Lat.ToString(CultureInfo.InvariantCulture) : string.Empty;
			string longitude = defined ? location.Lng.ToString(CultureInfo.InvariantCulture) : string.Empty;
			string messageText = $"Location name: {Name}\nCoordinates: {latitude}, {longitude}";
			DoShowViewModel<SendFeedbackViewModel>(new
			{
				body = messageText,
				subject = "Location Info"
			});
		}
	}
}
