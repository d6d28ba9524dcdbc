/*
 * Drives a map screen that shows atlas locations both as a list sorted by distance and as map pins
 * around a center point. Searches run on background tasks through DoSearch. Commands, filter
 * changes and Init replace the current results, while zoom changes and map moves of at least 25
 * miles merge new results into them, with the merged set capped at 750 entries. The map center
 * follows the device position until the user drags it more than 100 meters away or picks a city or
 * pin. The city and tag text fields fetch suggestion lists as the user types, and a selected city
 * or tag overrides the typed text in the next search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public class MapScreenViewModel : BaseViewModel, Analytics.IAnalytical
	{
		private readonly IAtlas _atlas;

		private readonly ICurrentLocation _currentLocation;

		/// <summary>
		/// Serializes InitArraysDependentFromLocationsSearchResult, so two finishing searches
		/// cannot merge into _locationsSearchResult at the same time.
		/// </summary>
		private readonly object _initArraysLock = new object();

		/// <summary>
		/// Taken synchronously around each search in DoSearch, so at most one query to _atlas runs
		/// at a time.
		/// </summary>
		private readonly AsyncLock _searchLock = new AsyncLock();

		private readonly ICommand _searchCommand;

		private readonly ICommand _mapLoadedCommand;

		private readonly ICommand _resetToCurrentLocationCommand;

		private readonly ICommand _showFiltersCommand;

		private readonly ICommand _onAtlasPinClickedCommand;

		private readonly ICommand _focusMapOnLocationCommand;

		private string _searchCityText = string.Empty;

		private string _searchTagText = string.Empty;

		/// <summary>
		/// Set by Search for the duration of the atlas query and reset in DoSearch's finally block;
		/// add-mode searches and map-move triggers check it to skip work while a search is running.
		/// </summary>
		private bool _isInSearch;

		private float _mapZoom = 10f;

		/// <summary>
		/// While true, position updates move the map center with the driver;
		/// UnfollowDriverMovements, city selection and pin taps clear it.
		/// </summary>
		private bool _followDriverLocation = true;

		private Location _driverLocation = AtlasConfig.DefaultLocation;

		/// <summary>
		/// Center at which the last map-move search was started; null until the first map move,
		/// which always searches.
		/// </summary>
		private Location _mapLocationPrevious;

		private Location _mapLocation;

		IEnumerable<AtlasLocationItemViewModel> _atlasLocationItems = new AtlasLocationItemViewModel[0];

		private IEnumerable<AtlasPin> _mapPins = new AtlasPin[0];

		/// <summary>
		/// Merged results kept between searches, so add-mode searches can combine new points with
		/// earlier ones.
		/// </summary>
		private IEnumerable<AtlasLocation> _locationsSearchResult = new List<AtlasLocation>();

		private IEnumerable<AtlasCity> _cities = new AtlasCity[0];

		private AtlasCity _selectedCity;

		private IEnumerable<AtlasTag> _tags = new AtlasTag[0];

		private AtlasTag _selectedTag;

		private readonly IAtlasLocationDataAccess _atlasLocationDataAccess;

		public MapScreenViewModel(IAtlas atlas, ICurrentLocation currentLocation, IAtlasLocationDataAccess atlasLocationDataAccess)
		{
			_currentLocation = currentLocation;
			_atlas = atlas;
			_searchCommand = new MvxCommand(DoSearchCommand);
			_mapLoadedCommand = new MvxCommand(DoMapLoadedCommand);
			_resetToCurrentLocationCommand = new MvxCommand(DoResetToCurrentLocationCommand);
			_showFiltersCommand = new MvxCommand(DoShowFiltersCommand);
			_onAtlasPinClickedCommand = new MvxCommand<AtlasPin>(DoOnAtlasPinClickedCommand);
			_focusMapOnLocationCommand = new MvxCommand<Location>(DoFocusMapOnLocationCommand);

			// If the device has no fix yet, the map opens on the default location and the driver
			// position also stays at that default.
			var location = _currentLocation.Location;
			if (!location.IsDefined())
			{
				_mapLocation = AtlasConfig.DefaultLocation;
			}
			else
			{
				_mapLocation = location;
				_driverLocation = location;
			}

			_atlas.ActiveFiltersChanged += OnActiveFiltersChanged;
			_currentLocation.CurrentPositionChanged += OnCurrentPositionChanged;

			_atlasLocationDataAccess = atlasLocationDataAccess;
		}

		public string AnalyticEvent
		{
			get { return "Map screen"; }
		}

		public ICommand SearchCommand
		{
			get { return _searchCommand; }
		}

		public ICommand MapLoadedCommand
		{
			get { return _mapLoadedCommand; }
		}

		public ICommand ResetToCurrentLocationCommand
		{
			get { return _resetToCurrentLocationCommand; }
		}

		public ICommand ShowFiltersCommand
		{
			get { return _showFiltersCommand; }
		}

		public ICommand OnAtlasPinClickedCommand
		{
			get { return _onAtlasPinClickedCommand; }
		}

		public ICommand FocusMapOnLocationCommand
		{
			get { return _focusMapOnLocationCommand; }
		}

		public string SearchCityText
		{
			get { return _searchCityText; }
			set
			{
				// Any typed text drops the selected city, even if it matches that city's
				// description, and starts a suggestion lookup.
				_searchCityText = value;

				_selectedCity = null;

				GetCitiesListAsync(value);
			}
		}

		public string SearchTagText
		{
			get { return _searchTagText; }
			set
			{
				_searchTagText = value;

				// The selected tag is kept only while the text still equals its name exactly
				// (case-sensitive Equals).
				if (_selectedTag != null && !_selectedTag.Name.Equals(value))
				{
					_selectedTag = null;
				}

				GetTagsListAsync(value);
			}
		}

		public AtlasCity SelectedCity
		{
			get { return _selectedCity; }
			set
			{
				_selectedCity = value;
				// Writes the backing field rather than SearchCityText, because that setter would
				// null the city just selected and start a new suggestion lookup.
				var searchText = _selectedCity == null ? string.Empty : _selectedCity.CityDescription;
				_searchCityText = searchText;
				RaisePropertyChanged(() => SearchCityText);
				RaisePropertyChanged(() => SelectedCity);
			}
		}

		public AtlasTag SelectedTag
		{
			get { return _selectedTag; }
			set
			{
				_selectedTag = value;
				var searchText = _selectedTag == null ? string.Empty : _selectedTag.Name;
				_searchTagText = searchText;
				RaisePropertyChanged(() => SearchTagText);
				RaisePropertyChanged(() => SelectedTag);
			}
		}

		public float MapZoom
		{
			get { return _mapZoom; }
			set
			{
				_mapZoom = value;
				RaisePropertyChanged(() => MapZoom);
				// Zoom changes run an add-mode search, which DoSearch skips when a search is
				// already running.
				System.Threading.Tasks.Task.Factory.StartNew(SearchAndAdd);
			}
		}

		public bool HasActiveFilters
		{
			get
			{
				return _atlas.ActiveFilters.Any();
			}
		}

		public IEnumerable<AtlasLocation> LocationsSearchResult
		{
			get { return _locationsSearchResult; }
		}

		public IEnumerable<AtlasLocationItemViewModel> AtlasLocationItems
		{
			get { return _atlasLocationItems; }
			set
			{
				_atlasLocationItems = value;
				RaisePropertyChanged(() => AtlasLocationItems);
			}
		}

		public IEnumerable<AtlasPin> MapPins
		{
			get { return _mapPins; }
			set
			{
				_mapPins = value;
				RaisePropertyChanged(() => MapPins);
			}
		}

		public IEnumerable<AtlasCity> Cities
		{
			get { return _cities; }
			set
			{
				_cities = value;
				RaisePropertyChanged(() => Cities);
			}
		}

		public IEnumerable<AtlasTag> Tags
		{
			get { return _tags; }
			set
			{
				_tags = value;
				RaisePropertyChanged(() => Tags);
			}
		}

		/// <summary>
		/// Fed by OnCurrentPositionChanged. While following, it moves the map center directly, so
		/// no unfollow check or map-move search is triggered.
		/// </summary>
		public Location DriverLocation
		{
			get { return _driverLocation; }
			set
			{
				_driverLocation = value;
				RaisePropertyChanged(() => DriverLocation);
				if (!_followDriverLocation)
				{
					return;
				}
				_mapLocation = _driverLocation;
				RaisePropertyChanged(() => MapLocation);
			}
		}

		/// <summary>
		/// Set from the view when the user moves the map. It first decides whether to keep
		/// following the driver, then may start an add-mode search.
		/// </summary>
		public Location MapLocation
		{
			get { return _mapLocation; }
			set
			{
				_mapLocation = value;
				RaisePropertyChanged(() => MapLocation);
				UnfollowDriverMovements();
				InitiateSearchOnMapLocationChanged();
			}
		}

		public override void Dispose()
		{
			// Handlers are removed so the disposed model gets no further filter or position
			// events, and the atlas's active filters are emptied.
			_atlas.ActiveFiltersChanged -= OnActiveFiltersChanged;
			_atlas.ActiveFilters = new MapSearchFilter[0];
			_currentLocation.CurrentPositionChanged -= OnCurrentPositionChanged;
			base.Dispose();
		}

		/// <summary>
		/// Replace-mode search on a background task; used by map load, filter changes, Init and the
		/// search button.
		/// </summary>
		void DoSearchCommand()
		{
			System.Threading.Tasks.Task.Factory.StartNew(SearchAndReplace);
		}

		private void SearchAndReplace()
		{
			DoSearch(false);
		}

		void UnfollowDriverMovements()
		{
			if (!_followDriverLocation)
			{
				return;
			}

			// Following continues only if the new map center lies within 100 meters of the driver.
			// With no defined driver location, following stops at once.
			var location = _mapLocation;
			var driverLocation = _driverLocation;

			if (!driverLocation.IsDefined())
			{
				_followDriverLocation = false;
			}
			else
			{
				var radius = MathExtensions.CircleRadiusInMeters(location.Lng, location.Lat,
					driverLocation.Lng, driverLocation.Lat);

				//allow 100 meters size circle around point
				_followDriverLocation = radius <= 100d;
			}
		}

		private void InitiateSearchOnMapLocationChanged()
		{
			try
			{
				if (_isInSearch)
				{
					return;
				}

				// Example: if the previous search center is 30 km away, the radius falls below
				// 40233.6 m, so no search runs and the previous center is kept; at 45 km a search
				// runs and the current center becomes the new reference.
				bool isSearch;
				if (_mapLocationPrevious == null)
				{
					isSearch = true;

					_mapLocationPrevious = _mapLocation;
				}
				else
				{
					var location = _mapLocationPrevious;
					var mapLocation = _mapLocation;

					var radius = MathExtensions.CircleRadiusInMeters(
						location.Lng, location.Lat,
						mapLocation.Lng, mapLocation.Lat);

					//Search nearest atlas if circle with size 25 miles around center of the map does not intersect the map view
					isSearch = radius >= 40233.6000153673;
					if (isSearch)
					{
						_mapLocationPrevious = _mapLocation;
					}
				}

				if (isSearch)
				{
					System.Threading.Tasks.Task.Factory.StartNew(SearchAndAdd);
				}
			}
			catch (Exception e)
			{
				e.Log();
			}
		}

		private void SearchAndAdd()
		{
			DoSearch(true);
		}

		private void DoSearch(bool isAddResult)
		{
			// Add-mode requests return at once while a search runs, while replace-mode requests
			// wait for the lock and then still return if the flag is set.
			if (_isInSearch && isAddResult)
			{
				return;
			}

			using (_searchLock.Lock())
			{
				if (_isInSearch)
				{
					return;
				}

				try
				{
					IEnumerable<AtlasLocation> locationsSearchResult;
					try
					{
						// A null result leaves the current list and pins untouched; the finally
						// block still clears the flag.
						locationsSearchResult = Search();

						if (locationsSearchResult == null)
						{
							return;
						}

						InitArraysDependentFromLocationsSearchResult(locationsSearchResult, isAddResult);
					}
					catch (Exception e)
					{
						e.Log();
					}
				}

				finally
                {
					_isInSearch = false;
				}
            }
		}

		private IEnumerable<AtlasLocation> Search()
		{
			_isInSearch = true;

			// A selected tag's name takes precedence over whatever text is typed in the tag field.
			var tag = _searchTagText;
			var selectedTag = _selectedTag;
			if (selectedTag != null)
			{
				tag = selectedTag.Name;
			}

			Location center;
			// The center is read from the selected city before SearchCityText is assigned below,
			// because that setter clears _selectedCity.
			var selectedCity = _selectedCity;
			if (selectedCity == null)
			{
				center = _mapLocation;

				SearchCityText = string.Empty;
			}
			else
			{
				center = new Location
				{
					Lat = selectedCity.Latitude,
					Lng = selectedCity.Longtitude,
				};

				SearchCityText = selectedCity.CityDescription;

				// Searching a selected city stops following the driver and moves the map to the
				// city. ChangeMapLocationAndZoom bypasses the MapLocation setter, so this move
				// starts no second search.
				_followDriverLocation = false;
				ChangeMapLocationAndZoom(center);
			}
            
			var activeFilters = _atlas.ActiveFilters;

			var filter = new AtlasFilter
			{
				Tag = tag,
				RadiusCenter = center,
				RadiusMeters = 160934.4000614692,
				ApplyMapSearchFilters = true,
				ActiveFilters = activeFilters,
				RecordsLimit = 0
			};

			var locationsSearchResult = _atlas.GetAtlasLocations(filter);

			_isInSearch = false;



			return locationsSearchResult;
		}

		void DoMapLoadedCommand()
		{
			// Pushes every bound property to the freshly loaded map before the first full search.
			RaiseAllPropertiesChanged();
			DoSearchCommand();
		}

		void OnActiveFiltersChanged(object sender, EventArgs e)
		{
			// Refreshes the filter indicator, then reruns the search in replace mode with the new
			// filters.
			RaisePropertyChanged(() => HasActiveFilters);
			DoSearchCommand();
		}

		void DoResetToCurrentLocationCommand()
		{
			try
			{
				// Following is switched back on even when there is no location fix; in that case a
				// toast is shown and the map stays where it is.
				_followDriverLocation = true;
				var currentLocation = _currentLocation.Location;
				if (!currentLocation.IsDefined())
				{
					"For best performance, we recommend Location Services turned on.".ToastAsync();
					return;
				}

				ChangeMapLocationAndZoom(currentLocation);
			}
			catch (Exception e)
			{
				e.Log();
			}
		}

		void DoShowFiltersCommand()
		{
			this.DoShowViewModel<MapFiltersViewModel>();
		}

		void OnCurrentPositionChanged(object sender, Geolocation.PositionEventArgs e)
		{
			DriverLocation = e.Position;
		}

		public void Init(string filter)
		{
			// Blank or whitespace input leaves the screen unfiltered. Otherwise the text becomes
			// the tag search, which also starts a tag suggestion lookup, and a replace-mode search
			// runs.
			if(string.IsNullOrWhiteSpace(filter))
			{
				return;
			}
			SearchTagText = filter;
			DoSearchCommand();
		}

		private void InitArraysDependentFromLocationsSearchResult(IEnumerable<AtlasLocation> locationsSearchResult, bool isAddResults = false)
		{
			lock (_initArraysLock)
			{
				try
				{
				var oldLocationSearchResult = _locationsSearchResult.ToList();
				// The "No Search Results" placeholder added below on an empty result must not
				// survive into a merge as a real location.
				oldLocationSearchResult.RemoveAll(x => x.Name == "No Search Results");
				var newLocationSearchResult = locationsSearchResult.ToList();
				var countOldPoints = oldLocationSearchResult.Count();

				if (!isAddResults)
				{
					oldLocationSearchResult.Clear();
					// In replace mode, the earlier results are discarded and the pins are cleared
					// at once, before the new set is built.
					MapPins = new List<AtlasPin>();
					countOldPoints = oldLocationSearchResult.Count();
				}

				var allPointsCount = newLocationSearchResult.Count();
				// New results are first cut to 750. Example: 900 new become the first 750.
				if (allPointsCount > 750)
				{
					var additionalPointsCountToRemove = allPointsCount - 750;

					var newPointsCount = allPointsCount - additionalPointsCountToRemove;
					newLocationSearchResult = newLocationSearchResult.GetRange(0, newPointsCount);

					allPointsCount = newLocationSearchResult.Count();

				}

				var totalPointsCount = allPointsCount + countOldPoints;
				// The old points then give way from their end. Example: 500 new and 400 old make
				// 900, so 150 are removed and the first 250 old points are kept; with 750 new
				// points, no old point remains.
				if (totalPointsCount > 750)
				{
					var additionalPointsCountToRemove = totalPointsCount - 750;

					var countOldPointsNew = countOldPoints - additionalPointsCountToRemove;
					if (countOldPointsNew < 0)
					{
						countOldPointsNew = 0;
					}

					oldLocationSearchResult = oldLocationSearchResult.GetRange(0, countOldPointsNew);
				}


				// New points go in front, and Distinct keeps the first occurrence, so a location
				// found again keeps its newer entry. Duplicates are removed after the cap, so the
				// result can hold fewer than 750 points.
				oldLocationSearchResult.InsertRange(0, newLocationSearchResult);
				oldLocationSearchResult = oldLocationSearchResult.Distinct(new AtlasLocationEqalityComparer())
					.ToList();

				var countNewPoints = oldLocationSearchResult.Count();

				var atlasLocationItems = new List<AtlasLocationItemViewModel>(countNewPoints);
				var localMapPins = new List<AtlasPin>(countNewPoints);
				// Item distances are measured from the device's current location, not from the map
				// center.
				var location = _currentLocation.Location;
				foreach (var atlasLocation in oldLocationSearchResult)
				{
					var atlasLocationItem = new AtlasLocationItemViewModel(atlasLocation, location);

					var latitude = atlasLocation.Latitude;
					var longtitude = atlasLocation.Longtitude;
					var pinLocation = new Location
					{
						Lat = latitude,
						Lng = longtitude,
					};
					var atlasPin = new AtlasPin(atlasLocation.Id, pinLocation, atlasLocationItem.LocationType);

					atlasLocationItems.Add(atlasLocationItem);
					localMapPins.Add(atlasPin);
				}

				// Only the list items are sorted by distance; the pins keep the merged order.
				atlasLocationItems = atlasLocationItems
					.OrderBy(i => i.DistanceNum)
					.ToList();

				if (!atlasLocationItems.Any())
				{
					atlasLocationItems
						.Add(new AtlasLocationItemViewModel
							(new AtlasLocation { Name = "No Search Results" }, location));
				}

				// The stored results are replaced only after all items and pins are built, so an
				// exception above leaves the previous state in place.
				_locationsSearchResult = oldLocationSearchResult;
				AtlasLocationItems = atlasLocationItems;
				MapPins = localMapPins;
				}
				catch (Exception e)
				{
					e.Log();
				}
			}
		}

		private void DoFocusMapOnLocationCommand(Location location)
		{
			try
			{
				ChangeMapLocationAndZoom(location);
			}
			catch (Exception e)
			{
				e.Log();
			}
		}

		private void DoOnAtlasPinClickedCommand(AtlasPin atlasPin)
		{
			try
			{
				var location = atlasPin.Location;

				// Tapping a pin stops following the driver, so later position updates do not pull
				// the map away from the tapped location.
				_followDriverLocation = false;

				// For pins of one particular location type, an analytics event is sent with the
				// pin coordinates and the stored location's name, city and state, which are looked
				// up by id.
				if (atlasPin.LocationType == AtlasLocationType.Goodyear.GetStringValue())
                {
					var atlasLocation = _atlasLocationDataAccess.Select(atlasPin.LocationId);
					var name = "Goodyear pin tapped";
					var parameters = new Dictionary<string, object>();
					parameters.Add("latitude", atlasPin.Location.Lat.ToString());
					parameters.Add("longitude", atlasPin.Location.Lng.ToString());
					parameters.Add("locationName", atlasLocation.Name);
					parameters.Add("locationCity", atlasLocation.City);
					parameters.Add("locationState", atlasLocation.State);
					name.TrackEvent(parameters);
				}

				ChangeMapLocationAndZoom(location);
				// Opens the short info view for the tapped location, passing its id.
				this.DoShowViewModel<AtlasLocationInfoShortViewModel>(new InitArgs<int>(atlasPin.LocationId));

			}
			catch (Exception e)
			{
				e.Log();
			}
		}

		private void ChangeMapLocationAndZoom(Location location)
		{
			// Assigns the backing field and raises the change, bypassing the MapLocation setter so
			// that no follow check or map-move search runs; despite the name, zoom is not changed.
			_mapLocation = location;
			RaisePropertyChanged(() => MapLocation);
		}

		private async void GetCitiesListAsync(string searchPattern)
		{
			IEnumerable<AtlasCity> citiesList;
			try
			{
				// An empty pattern clears the suggestions without querying the atlas, and a failed
				// query also yields an empty list.
				if (string.IsNullOrEmpty(searchPattern))
				{
					citiesList = new AtlasCity[0];
				}
				else
				{
					citiesList = await System.Threading.Tasks.Task.Factory
						.StartNew(() => GetCitiesList(searchPattern));
				}
			}
			catch (Exception e)
			{
				e.Log();
				citiesList = new AtlasCity[0];
			}

			// The assignment runs after the await, so the Cities change is raised when the lookup
			// finishes.
			Cities = citiesList;
		}

		private IEnumerable<AtlasCity> GetCitiesList(string searchCityText)
		{
			var citiesList = _atlas.GetCitiesList(searchCityText);
			return citiesList;
		}

		private async void GetTagsListAsync(string searchPattern)
		{
			IEnumerable<AtlasTag> tagsList;
			try
			{
				// Mirrors the city lookup: empty text or an error gives an empty tag list, and
				// otherwise the atlas is queried on a background task.
				if (string.IsNullOrEmpty(searchPattern))
				{
					tagsList = new AtlasTag[0];
				}
				else
				{
					tagsList = await System.Threading.Tasks.Task.Factory
						.StartNew(() => GetTagsList(searchPattern));
				}
			}
			catch (Exception e)
			{
				e.Log();
				tagsList = new AtlasTag[0];
			}

			Tags = tagsList;
		}

		private IEnumerable<AtlasTag> GetTagsList(string searchTagText)
		{
			var tagsList = _atlas.GetTagsList(searchTagText);
			return tagsList;
		}

		private void ResetFilters()
		{
			_atlas.ActiveFilters = new MapSearchFilter[0];
			SelectedCity = null;
			SelectedTag = null;
			InitArraysDependentFromLocationsSearchResult(new AtlasLocation[0], false);
		}
	}
}
