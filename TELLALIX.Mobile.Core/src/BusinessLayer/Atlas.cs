/*
 * Serves map location data by turning filter choices into location searches. A fixed set of
 * feature filters is combined with place filters that are loaded once from the location data
 * access, and the combined list is offered as AvailableFilters. The set the user picks is kept in
 * _activeFilters, which is changed through ActiveFilters. That shared set marks each available
 * filter's IsActive and feeds the places and features arguments of the search in
 * GetAtlasLocations. City and tag lookups ask their data access for up to 20 matches, and the city
 * list always begins with a "My Location" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class Atlas : IAtlas
    {
        #region Fields

        /// <summary>
        /// Raised on every assignment to ActiveFilters, including null and unchanged values,
        /// synchronously on the assigning thread.
        /// </summary>
        public event EventHandler ActiveFiltersChanged;

        private readonly object _lockObject = new object();

        private readonly IAtlasLocationDataAccess _atlasLocationDataAccess;
        private readonly IAtlasCityDataAccess _atlasCityDataAccess;
        private readonly IAtlasTagDataAccess _atlasTagDataAccess;
        private readonly ICurrentLocation _currentLocation;

        /// <summary>
        /// Built in the constructor, these feature filters always come first in the list
        /// AvailableFilters builds.
        /// </summary>
        private readonly IEnumerable<MapSearchFilter> _mandatoryFilters;
        /// <summary>
        /// Marked volatile because AvailableFilters reads it outside the lock. It stays null until
        /// the first read, then is never rebuilt.
        /// </summary>
        private volatile IEnumerable<MapSearchFilter> _allFilters;
        /// <summary>
        /// Starts empty, and the setter turns null into empty, so the Where and Contains calls in
        /// this class never run on null.
        /// </summary>
        private IEnumerable<MapSearchFilter> _activeFilters = new MapSearchFilter[0];

        #endregion

        #region Constructors

        public Atlas(
            IAtlasLocationDataAccess atlasLocationDataAccess,
            IAtlasCityDataAccess atlasCityDataAccess,
            IAtlasTagDataAccess atlasTagDataAccess,
            ICurrentLocation currentLocation)
        {
            _atlasLocationDataAccess = atlasLocationDataAccess;
            _atlasCityDataAccess = atlasCityDataAccess;
            _atlasTagDataAccess = atlasTagDataAccess;
            _currentLocation = currentLocation;

            _mandatoryFilters = new List<MapSearchFilter>
            {
                new MapSearchFilter {Name = "Fuel Lanes", Tag = "Features"},
                new MapSearchFilter {Name = "Parking", Tag = "Features"},
                new MapSearchFilter {Name = "Scales", Tag = "Features"},
                new MapSearchFilter {Name = "Service Bays", Tag = "Features"},
                new MapSearchFilter {Name = "Showers", Tag = "Features"},
                new MapSearchFilter {Name = "Truck Wash", Tag = "Features"},
                new MapSearchFilter {Name = "Bulk DEF", Tag = "Features"}
            };
        }

        #endregion

        #region Implementaion of IAtlas

        public IEnumerable<MapSearchFilter> ActiveFilters
        {
            get { return _activeFilters; }
            set
            {
                // Null becomes an empty array, so clearing the filters is done by assigning null.
                _activeFilters = value ?? new MapSearchFilter[0];
                if (ActiveFiltersChanged != null)
                {
                    ActiveFiltersChanged.Invoke(this, new EventArgs());
                }
            }
        }
        public IEnumerable<MapSearchFilter> AvailableFilters
        {
            get
            {
                // The first check skips the lock once the list exists. The second, inside the
                // lock, stops two threads from both loading places.
                if (_allFilters == null)
                {
                    lock (_lockObject)
                    {
                        if (_allFilters == null)
                        {
                            // Mandatory filters come first, then places tagged "Places". For
                            // example, 7 feature filters and 3 places give 10 entries.
                            var mapSearchFilters = new List<MapSearchFilter>(_mandatoryFilters);
                            var placesFilters = _atlasLocationDataAccess.GetPlacesForFilter();
                            var filters = placesFilters.Select(f => new MapSearchFilter(f) { Tag = "Places" });
                            mapSearchFilters.AddRange(filters);
                            // Assigned only once the list is complete, so other threads never see
                            // a partly filled list.
                            _allFilters = mapSearchFilters;
                        }
                    }
                }
                // IsActive is recomputed on each read and written onto the cached instances, so
                // the flags match the active set as of the latest read; matching uses
                // MapSearchFilter's own equality.
                foreach (var filter in _allFilters)
                {
                    filter.IsActive = _activeFilters.Contains(filter);
                }
                return _allFilters;
            }
        }

        /// <summary>
        /// Same as passing null, which returns every location unfiltered.
        /// </summary>
        public IEnumerable<AtlasLocation> GetAtlasLocations()
        {
            var res = GetAtlasLocations(null);
            return res;
        }
        public IEnumerable<AtlasLocation> GetAtlasLocations(AtlasFilter atlasFilter)
        {
            // A null filter skips the tag, filters, radius and record limit together.
            if (atlasFilter == null)
            {
                var allAtlasLocation = _atlasLocationDataAccess.SelectAll();
                return allAtlasLocation;
            }

            var tag = atlasFilter.Tag;

            IEnumerable<Tuple<string, string>> placesImageTypes = new Tuple<string, string>[0];
            IEnumerable<string> featuresNameTexts = new string[0];
            // When this is false both lists stay empty, and only the tag, limit and radius reach
            // the search.
            if (atlasFilter.ApplyMapSearchFilters)
            {
                try
                {
                    // A "Places" filter contributes its AtlasPlaceFilter's Image and Type pair,
                    // while a "Features" filter contributes only its Name.
                    var atlasPlacesFilters = _activeFilters.Where(f => f.Tag == "Places").Select(f => f.AtlasPlaceFilter);
                    placesImageTypes = atlasPlacesFilters.Select(f => new Tuple<string, string>(f.Image, f.Type));
                }
                catch (Exception ex)
                {
                    ex.Log();
                    // If this step throws, an empty list is used so the search still runs without
                    // place filtering.
                    placesImageTypes = new Tuple<string, string>[0];
                }
                try
                {
                    featuresNameTexts = _activeFilters.Where(f => f.Tag == "Features").Select(f => f.Name);
                }
                catch (Exception ex)
                {
                    ex.Log();
                    featuresNameTexts = new string[0];
                }
            }

            // The bounds stay null, meaning no area limit, unless the radius is positive and the
            // center is defined.
            double? square_south = null, square_west = null;
            double? square_north = null, square_east = null;
            var RadiusMeters = atlasFilter.RadiusMeters;
            if (RadiusMeters > 0)
            {
                var radiusCenter = atlasFilter.RadiusCenter;
                if (radiusCenter.IsDefined())
                {
                    // The square's southwest corner gives the south and west bounds, and its
                    // northeast corner gives north and east.
                    var square = radiusCenter.GetLocationSquare(RadiusMeters);
                    var southwest = square.Southwest;
                    var northeast = square.Northeast;
                    square_south = southwest.Lat;
                    square_west = southwest.Lng;
                    square_north = northeast.Lat;
                    square_east = northeast.Lng;
                }
            }

            var atlasLocations = _atlasLocationDataAccess.Search(tag, placesImageTypes, featuresNameTexts, atlasFilter.RecordsLimit,
                square_south, square_west,
                square_north, square_east);

            return atlasLocations;
        }

        public IEnumerable<AtlasCity> GetCitiesList(string searchCityText)
        {
            // At most 20 matches are taken, then copied to a list so an entry can be inserted.
            var citiess = _atlasCityDataAccess.GetCitiesLike(searchCityText, 20).ToList();

            var myLocCityModel = new AtlasCity
            {
                City = "My Location",
                Latitude = _currentLocation.Location.Lat,
                Longtitude = _currentLocation.Location.Lng
            };
            // Inserted at index 0 with the position read at call time, so the result holds up to
            // 21 entries and never fewer than one.
            citiess.Insert(0, myLocCityModel);

            return citiess;
        }

        public IEnumerable<AtlasTag> GetTagsList(string searchTagText)
        {
            // Passed through unchanged, capped at 20 results.
            var tags = _atlasTagDataAccess.GetTagsLike(searchTagText, 20);
            return tags;
        }

        #endregion
    }
}
