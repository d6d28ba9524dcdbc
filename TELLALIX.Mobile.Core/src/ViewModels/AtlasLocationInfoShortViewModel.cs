/*
 * Loads one atlas location by id and turns it into read-only display values for a short info view.
 * Init fetches the entity through the data access layer and passes it to the virtual InitData,
 * which fills the private fields behind the getters and keeps the entity and its coordinates for
 * subclasses. Three commands use that state: dialing the stored phone, drawing a route from the
 * device's current location to the stored coordinates, and opening the full info view for the same
 * id.
 */
using System;
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Factories;
using JetBrains.Annotations;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public class AtlasLocationInfoShortViewModel : BaseViewModel
	{
		protected readonly IToolService ToolService;
		protected AtlasLocation AtlasLocation;
		protected Entities.DTO.Location LatLng;
		private readonly IAtlasLocationDataAccess _atlasLocationDataAccess;
		private readonly ICurrentLocation _currentLocation;
		private readonly ICommand _phoneCallCommand;
		private readonly ICommand _pathOnMapCommand;
		private readonly ICommand _showFullInfoCommand;
		private bool _hasParking;
		private string _locationType;
		/// <summary>
		/// Stays -1 until Init runs. Init assigns it before the lookup, so it holds the requested
		/// id even when loading fails.
		/// </summary>
		private int _locationId = -1;
		private string _name = string.Empty;
		private string _phone = string.Empty;
		private string _addressLine1 = string.Empty;
		private string _addressLine2 = string.Empty;
		private string _url = string.Empty;

		[UsedImplicitly]
		public AtlasLocationInfoShortViewModel(IAtlasLocationDataAccess atlasLocationDataAccess,
			IToolService toolService, ICurrentLocation currentLocation)
		{
			_atlasLocationDataAccess = atlasLocationDataAccess;
			ToolService = toolService;
			_currentLocation = currentLocation;
			_phoneCallCommand = new MvxCommand(DoCallByNumberCommand, CanExecuteCallByNumberCommand);
			_pathOnMapCommand = new MvxCommand(DoPathOnMapCommand, CanExecutePathOnMapCommand);
			_showFullInfoCommand = new MvxCommand(DoShowFullInfoCommand);
		}

		[UsedImplicitly]
		public ICommand PhoneCallCommand
		{
			get { return _phoneCallCommand; }
		}

		[UsedImplicitly]
		public ICommand PathOnMapCommand
		{
			get { return _pathOnMapCommand; }
		}

		[UsedImplicitly]
		public ICommand ShowFullInfoCommand
		{
			get { return _showFullInfoCommand; }
		}

		[UsedImplicitly]
		public string Url
		{
			get { return _url; }
		}

		[UsedImplicitly]
		public string Name
		{
			get { return _name; }
		}

		[UsedImplicitly]
		public string AddressLine1
		{
			get { return _addressLine1; }
		}

		[UsedImplicitly]
		public string AddressLine2
		{
			get { return _addressLine2; }
		}

		[UsedImplicitly]
		public bool HasParking
		{
			get { return _hasParking; }
		}

		[UsedImplicitly]
		public string LocationType
		{
			get { return _locationType; }
		}

		/// <summary>
		/// An exception from the lookup or from InitData is logged and swallowed, and the fields
		/// keep their defaults. A null result leaves the same defaults without an error.
		/// </summary>
		[UsedImplicitly]
		public void Init(int locationId)
		{
			try
			{
				_locationId = locationId;
				AtlasLocation location = _atlasLocationDataAccess.Select(_locationId);
				InitData(location);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected virtual void InitData(AtlasLocation location)
		{
			if (location == null)
			{ return; }

			// The entity is kept for subclasses. Parking below counts only a positive integer:
			// "12" gives true, while "0", "abc", empty or null give false.
			AtlasLocation = location;

			//Parking
			_hasParking = int.TryParse(location.ParkingSpaces, out int i) && i > 0;

			//Icon path
			_locationType = AtlasLocationTypeFactory.Produce(location.Type, location.Image);

			_name = location.Name;
			_addressLine1 = location.Address1;
			_url = location.Website;

			//Create addressLine2
			string city = location.City;
			string state = location.State;
			// The state decides the second line. City "Austin" with "TX" gives "Austin, TX", an
			// empty city gives "TX", and an empty state gives an empty line even when a city is
			// set.
			if (string.IsNullOrEmpty(state))
			{
				_addressLine2 = string.Empty;
			}
			else
			{
				_addressLine2 = string.IsNullOrEmpty(city) ? state : $"{city}, {state}";
			}

			_phone = location.Phone;

			// The route command and the derived feedback command read these coordinates. While
			// they are null the route command cannot execute.
			LatLng = new Entities.DTO.Location
			{
				Lat = location.Latitude,
				Lng = location.Longtitude
			};
		}

		private void DoCallByNumberCommand()
		{
			// The check is repeated here, so an empty number shows a toast instead of reaching the
			// dialer.
			if (!CanExecuteCallByNumberCommand())
			{
				"Current agent does not set telephone number.".ToastAsync();
				return;
			}
			ToolService.Dial(_phone);
		}

		private bool CanExecuteCallByNumberCommand()
		{
			return !string.IsNullOrEmpty(_phone);
		}

		private void DoPathOnMapCommand()
		{
			if (!CanExecutePathOnMapCommand()) { return; }
			Entities.DTO.Location source = _currentLocation.Location;
			ToolService.DrawPathOnExternalMap(source, LatLng);
		}

		private bool CanExecutePathOnMapCommand()
		{
			return LatLng != null;
		}

		private void DoShowFullInfoCommand()
		{
			// The member name locationId matches the parameter of Init, so the full view loads the
			// same location. It passes -1 if Init never ran.
			DoShowViewModel<AtlasLocationInfoViewModel>(new { locationId = _locationId });
		}
	}
}
