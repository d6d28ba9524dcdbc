/*
 * Tests the map screens with the sample places of the host's atlas, for a driver at the host's
 * position in Tampa. The helper signs up, opens either the atlas or the Goodyear service centers,
 * and waits for pins. The tests cover moving the center, searching by tag and city, filtering,
 * opening a place's card and full details and running its actions. They also cover a search made
 * while the map is still searching around a new center, and a place note written straight into the
 * atlas database.
 */
using System.Linq;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ViewModels;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests.Jobs
{
    public class I_MapTests
    {
        /// <summary>
        /// Names of the three sample places the assertions compare against.
        /// </summary>
        private const string Big = "Big Rig Plaza", Goodyear = "Goodyear Fleet Center", Coast = "Space Coast Fuel";

        /// <summary>A driver in Tampa (the host's position) on the map screen, with the host's sample places in the atlas.</summary>
        private static MapScreenViewModel Map(AppHarness app, bool goodyear = false)
        {
            var main = app.SignUp();
            // The service centers screen loads its pins without MapLoadedCommand, which only the
            // atlas screen is sent here.
            if (goodyear)
                main.ShowServiceCenters();
            else
                main.ShowAtlas();
            var map = app.Screen<MapScreenViewModel>();
            if (!goodyear)
                map.MapLoadedCommand.Execute(null);
            // Every test starts only after at least one pin is on the map.
            AppHarness.Until(() => map.MapPins.Any());
            return map;
        }

        private static string[] Names(MapScreenViewModel map) => map.AtlasLocationItems.Select(i => i.Name).ToArray();

        [Fact]
        public void I1_TheMapShowsThePlacesAroundTheDriverAndAddsThoseOfAPlaceMovedTo_NoResultsHasNoDistance()
        {
            var map = Map(new AppHarness());
            Assert.Equal(new[] { Big, Goodyear }, Names(map));
            // The first place is 0.6 mi from the driver.
            Assert.Equal("0.6 mi", map.AtlasLocationItems.First().Distance);

            // Moving the center near the coast adds the place there while keeping the two around
            // Tampa.
            map.MapLocation = new Location { Lat = 28.08, Lng = -80.61 };

            AppHarness.Until(() => map.MapPins.Count() == 3);
            Assert.Equal(new[] { Big, Goodyear, Coast }, Names(map));

            map.SearchTagText = "nothing like it";
            map.SearchCommand.Execute(null);
            AppHarness.Until(() => Names(map).SequenceEqual(new[] { "No Search Results" }));
            // The placeholder item for an empty search carries no distance.
            Assert.Null(map.AtlasLocationItems.Single().Distance);
        }

        [Fact]
        public void I2_ServiceCentersAndACitySearchedForAreFound()
        {
            var app = new AppHarness();
            var map = Map(app, goodyear: true);
            Assert.Equal(new[] { Goodyear }, Names(map));
            AppHarness.Until(() => map.Tags.Any(t => t.Name == "Goodyear"));

            map.SearchTagText = "";
            map.SearchCityText = "Orl";
            // Typing "Orl" gives two city suggestions; the last one is Orlando.
            AppHarness.Until(() => map.Cities.Count() == 2);
            map.SelectedCity = map.Cities.Last();
            map.SearchCommand.Execute(null);

            AppHarness.Until(() => map.MapPins.Count() == 3);
            Assert.Equal("Orlando, FL", map.SearchCityText);
            // Searching moves the map center to the chosen city's latitude.
            Assert.Equal(28.54, map.MapLocation.Lat);
        }

        [Fact]
        public void I3_FiltersKeepThePlacesOfTheChosenTypeOrAmenity()
        {
            var app = new AppHarness();
            var map = Map(app);
            map.ShowFiltersCommand.Execute(null);
            var filters = app.Screen<MapFiltersViewModel>();
            // The filter list begins with a Places heading, a service type, a truckstop type and a
            // Features heading.
            Assert.Equal(new[] { "Places", "Service - Goodyear", "Truckstop - TS", "Features" },
                filters.AllFilters.Select(f => f.Name).Take(4));

            // Keeping only places with showers leaves just Big Rig Plaza.
            filters.AllFilters.Single(f => f.Name == "Showers").ToggleIsActiveCommand.Execute(null);
            filters.ApplyFiltersCommand.Execute(null);

            app.Screen<MapScreenViewModel>();
            AppHarness.Until(() => map.MapPins.Count() == 1);
            Assert.Equal(new[] { Big }, Names(map));
            Assert.True(map.HasActiveFilters);
        }

        [Fact]
        public void I4_APinOpensThePlaceCardAndItsFullDetails()
        {
            var app = new AppHarness();
            var map = Map(app);
            app.Presenter.Execute("do OnAtlasPinClickedCommand MapPins[1]"); // the Goodyear pin, as a typed line picks it
            AppHarness.Until(() => app.Output.ToString().Contains("Goodyear pin tapped"));
            app.Screen<AtlasLocationInfoShortViewModel>().CloseCommand.Execute(null);

            // Location 1 is Big Rig Plaza.
            map.OnAtlasPinClickedCommand.Execute(map.MapPins.Single(p => p.LocationId == 1));
            var card = app.Screen<AtlasLocationInfoShortViewModel>();
            Assert.Equal(new[] { Big, "1 Port Rd", "Tampa, FL", "Truckstop" }, new[] { card.Name, card.AddressLine1, card.AddressLine2, card.LocationType });
            // The card's parking flag agrees with the Parking value "Yes" on the full details.
            Assert.True(card.HasParking);

            card.ShowFullInfoCommand.Execute(null);
            var info = app.Screen<AtlasLocationInfoViewModel>();
            Assert.Equal(new[] { Big, "Yes", "Yes", "No" }, new[] { info.Name, info.Parking, info.Showers, info.TruckWash });
            Assert.True(info.ShowersVisible);
            Assert.False(info.TruckWashVisible);
        }

        [Fact]
        public void I5_APlaceIsCalledRoutedShownAndItsWeatherOpened()
        {
            var app = new AppHarness();
            var map = Map(app);
            map.OnAtlasPinClickedCommand.Execute(map.MapPins.Single(p => p.LocationId == 1));
            var card = app.Screen<AtlasLocationInfoShortViewModel>();
            card.PhoneCallCommand.Execute(null);
            card.PathOnMapCommand.Execute(null);
            card.ShowFullInfoCommand.Execute(null);
            var info = app.Screen<AtlasLocationInfoViewModel>();
            info.ShowOnMapCommand.Execute(null);
            info.ShowOnWebCommand.Execute(null);
            info.ShowWeatherCommand.Execute(null);

            // The weather page is opened for the place's ZIP code, 33602.
            Assert.Equal(Settings.WeatherUrl + "/33602", app.Screen<WebViewModel>().Url);
            var printed = app.Output.ToString();
            Assert.Contains("[dial] 813-555-0100", printed);
            // The route runs from the driver's position to the place.
            Assert.Contains("[map] route from 27.951,-82.457 to 27.96,-82.46", printed);
            Assert.Contains("[map] 27.96,-82.46 (Satellite)", printed);
            // The place has no web site, so Show on web only shows this message.
            AppHarness.Until(() => app.Output.ToString().Contains("Current agent does not set web site."));
        }

        [Fact]
        public void I6_ASearchWhileTheMapSearchesAroundItsNewCenterStillShowsItsResults()
        {
            var map = Map(new AppHarness());
            var searched = false;
            map.PropertyChanged += (sender, e) =>
            {
                // Acts only on the first change of Cities; the flag also stops the search below
                // from running this block again when it changes Cities itself.
                if (e.PropertyName != nameof(map.Cities) || searched)
                    return;
                searched = true; // the search around the new center is running (it empties the city list): a tag is searched for meanwhile
                map.SearchTagText = "nothing like it";
                map.SearchCommand.Execute(null);
                // Holding the handler for half a second keeps the search overlapping the search
                // around the new center.
                System.Threading.Thread.Sleep(500);
            };
            map.MapLocation = new Location { Lat = 28.08, Lng = -80.61 };

            // The tag search's empty result must still be what is shown after both searches
            // finish.
            AppHarness.Until(() => Names(map).SequenceEqual(new[] { "No Search Results" }));
        }

        [Fact]
        public void I7_APlaceNoteBeginningWithNoIsShown()
        {
            var app = new AppHarness();
            var map = Map(app);
            // Writes the note straight into the atlas SQLite database, the file the app reads
            // places from.
            using (var db = new SQLite.SQLiteConnection(Settings.AtlasDatabasePath))
                db.Execute("UPDATE Location SET Notes = ? WHERE Id = 1", "North gate for trucks");
            map.OnAtlasPinClickedCommand.Execute(map.MapPins.Single(p => p.LocationId == 1));
            app.Screen<AtlasLocationInfoShortViewModel>().ShowFullInfoCommand.Execute(null);

            var info = app.Screen<AtlasLocationInfoViewModel>();
            Assert.Equal("North gate for trucks", info.Notes);
            // Both flags must be true for a note beginning with "No".
            Assert.True(info.NotesVisible && info.HasAnyNotes);
        }
    }
}
