// Stand-in for the Android geocoder (IGeocoder): the nearest place of a list read from a CSV file
// (lines "City,State,Latitude,Longitude"), if it lies within 50 km.
namespace Stubs.Platform
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
    using TELLALIX.Mobile.Core.Utility.Extensions;
    using TELLALIX.Mobile.Core.ViewModels;

    public class Geocoder : IGeocoder
    {
        private const double MaxDistanceInMeters = 50000;

        private readonly List<Tuple<string, string, double, double>> _places;

        /// <param name="placesFile">The CSV file of the known places.</param>
        public Geocoder(string placesFile)
        {
            _places = File.ReadAllLines(placesFile)
                .Select(line => line.Split(','))
                .Where(fields => fields.Length == 4)
                .Select(fields => Tuple.Create(fields[0].Trim(), fields[1].Trim(),
                    double.Parse(fields[2], CultureInfo.InvariantCulture), double.Parse(fields[3], CultureInfo.InvariantCulture)))
                .ToList();
        }

        public List<Address> GetFromLocation(double lat, double lng)
        {
            return _places
                .Select(place => new { place, distance = lng.CircleRadiusInMeters(lat, place.Item4, place.Item3) })
                .Where(x => x.distance <= MaxDistanceInMeters)
                .OrderBy(x => x.distance)
                .Take(1)
                .Select(x => new Address { City = x.place.Item1, State = x.place.Item2 })
                .ToList();
        }
    }
}
