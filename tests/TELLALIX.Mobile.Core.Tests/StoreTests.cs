/*
 * Tests the SQLite data access classes on temporary files: sync marking for inserts, updates and
 * deletes, storing a server trip order's stops, and atlas searches. xUnit builds the class for
 * each test, so every test gets new temp paths, which Dispose deletes. The atlas factory's first
 * connection creates the tables, which is why one is opened and closed before rows are inserted
 * through a raw SQLiteConnection for the searches to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using Dto = TELLALIX.Mobile.Core.Entities.DTO;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests
{
    public class StoreTests : IDisposable
    {
        private readonly string _mainFile = Path.GetTempFileName();
        private readonly string _atlasFile = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_mainFile);
            File.Delete(_atlasFile);
        }

        [Fact]
        public void InsertsUpdatesAndDeletesMarkRowsForSync()
        {
            var factory = new SQLiteConnectionFactory(_mainFile);
            var users = new UserDataAccess(factory);
            // The user is inserted with false so it is not queued for sync; LoggedUser reads it
            // back so new rows get CreatedBy 42.
            users.Insert(new User { Id = 42, Login = "driver1" }, false);
            Mvx.RegisterSingleton<ILoggedUser>(new LoggedUser(null, users));
            var events = new LogEventDataAccess(factory);

            var created = new LogEvent { Status = 1, City = "Tampa" };
            // Insert returns the number of rows written and fills in the new Id.
            Assert.Equal(1, events.Insert(created));
            var fromServer = new[] { new LogEvent { Id = 500, Status = 3 }, new LogEvent { Id = 501, Status = 4 } };
            // Rows passed with false stand for server rows and keep SyncType None.
            Assert.Equal(2, events.InsertAll(fromServer, false));

            Assert.True(created.Id > 0);
            Assert.Equal(42, created.CreatedBy);
            Assert.Equal(new[] { created.Id }, events.SelectAllCreated().Select(e => e.Id));
            Assert.Equal(SyncType.None, events.Select(500).SyncType);

            events.Update(created);
            events.Update(fromServer[0]);
            // Updating a row that was never synced keeps it Created, so it is still uploaded as a
            // new row.
            Assert.Equal(SyncType.Created, events.Select(created.Id).SyncType);
            // Only the server row becomes Updated, and the update stamps ModifiedBy with the
            // logged user.
            Assert.Equal(new[] { 500 }, events.SelectAllUpdated().Select(e => e.Id));
            Assert.Equal(42, events.Select(500).ModifiedBy);
            events.Update(fromServer[1], false);
            Assert.Equal(SyncType.None, events.Select(501).SyncType);

            // Deleting a server row only marks it deleted, so HardSelect still finds it; deleting
            // the unsynced created row removes it, as does deleting with false.
            events.Delete(fromServer[0]);
            events.Delete(created);
            events.Delete(fromServer[1], false);
            Assert.Equal(new[] { 500 }, events.SelectAllDeleted().Select(e => e.Id));
            // SelectAll skips rows marked deleted.
            Assert.Empty(events.SelectAll());
            Assert.NotNull(events.HardSelect(500));
            Assert.Null(events.HardSelect(created.Id));
            Assert.Null(events.HardSelect(501));
        }

        [Fact]
        public void ATripOrderFromTheServerIsStoredWithItsStopsGuids()
        {
            var factory = new SQLiteConnectionFactory(_mainFile);
            var stops = new TripStopDataAccess(factory);
            var stop = new Dto.TripStop { Id = 31, Guid = Guid.NewGuid(), PoiId = 3, PointOfInterest = new Dto.POI { Id = 3, Name = "Valley Market" } };
            var order = new Dto.TripOrder { Id = 30, TripStops = new List<Dto.TripStop> { stop } };

            // SaveNewTrips gets the trip, stop and POI stores and null for its fourth argument,
            // and returns true once the order is stored.
            Assert.True(new TripService(new TripDataAccess(factory), stops, new PoiDataAccess(factory), null).SaveNewTrips(new[] { order }));
            // The stop row keeps the Guid the server sent.
            Assert.Equal(stop.Guid, stops.Select(31).Guid);
        }

        [Fact]
        public void AtlasSearchFindsAPlaceInTheAtlasFile()
        {
            var factory = new SQLiteAtlasConnectionFactory(_atlasFile);
            factory.CreateConnection().Dispose();
            using (var db = new SQLite.SQLiteConnection(_atlasFile))
                db.Execute("INSERT INTO Location (Id, Name, Type, ImageCode, Tags, Latitude, Longitude, City, Showers) " +
                           "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", 7, "Big Rig Plaza", "Truckstop", "TS", "diesel", 28.1, -82.4, "Tampa", "12");
            var places = new AtlasLocationDataAccess(factory);

            // The arguments are the name text, no second filter, the required amenities, a limit
            // of 10, and a box from 28.0, -83.0 to 28.2, -82.0 that holds the place at 28.1,
            // -82.4.
            var found = places.Search("Big", null, new[] { "Showers" }, 10, 28.0, -83.0, 28.2, -82.0).Single();

            Assert.Equal(7, found.Id);
            // Longtitude and Image are filled from the Longitude and ImageCode columns.
            Assert.Equal(-82.4, found.Longtitude);
            Assert.Equal("TS", found.Image);
            Assert.Equal("Tampa", places.Select(7).City);
            // Requiring an amenity the row lacks, or a box from latitude 30 to 31, finds nothing.
            Assert.Empty(places.Search("Big", null, new[] { "Truck Wash" }));
            Assert.Empty(places.Search("Big", latStart: 30, lngStart: -83, latEnd: 31, lngEnd: -82));
        }

        [Fact]
        public void AtlasSearchesTakeApostrophesAndUnderscoresAsTyped()
        {
            var factory = new SQLiteAtlasConnectionFactory(_atlasFile);
            factory.CreateConnection().Dispose();
            using (var db = new SQLite.SQLiteConnection(_atlasFile))
            {
                db.Execute("INSERT INTO City (City, State, Zip) VALUES (?, ?, ?)", "Coeur d'Alene", "ID", "83814");
                db.Execute("INSERT INTO Location (Id, Name, Tags) VALUES (?, ?, ?)", 8, "Lake Stop", "truck_wash");
                db.Execute("INSERT INTO Tag (Name) VALUES (?)", "Love's");
            }

            // A trailing apostrophe in the typed text does not break the query and still matches
            // the city that begins with it.
            Assert.Equal("Coeur d'Alene", new AtlasCityDataAccess(factory).GetCitiesLike("Coeur d'").Single().City);
            // The underscore is part of the search text and finds the one tagged row.
            Assert.Equal(8, new AtlasLocationDataAccess(factory).Search("truck_wash").Single().Id);
            Assert.Equal("Love's", new AtlasTagDataAccess(factory).GetTagsLike("Love'").Single().Name);
        }
    }
}
