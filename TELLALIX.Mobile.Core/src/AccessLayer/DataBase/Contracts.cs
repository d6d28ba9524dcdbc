/*
 * Declares the local database access contracts: one generic interface for reading, writing and
 * deleting BaseEntity rows, plus per-entity interfaces that bind it to a concrete type and
 * sometimes add queries, such as documents by name, images by document and atlas searches. Write
 * methods take a markDirty flag that defaults to true, and separate queries return created,
 * updated and deleted rows. ISyncDataAccess stands apart and only covers wiping data and checking
 * sync state.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
    /// <summary>
    /// TEntity must derive from BaseEntity and have a public parameterless constructor, the same
    /// constraint ISQLiteConnection puts on its generic members, so any type valid here can be
    /// passed to it.
    /// </summary>
    public interface IDataAccess<TEntity> where TEntity : BaseEntity, new()
    {
        /// <summary>
        /// The filter is a Func delegate, not an Expression, so it can only be run against entities
        /// in memory, never translated into SQL.
        /// </summary>
        IEnumerable<TEntity> SelectWhere(Func<TEntity, bool> where);

        IEnumerable<TEntity> SelectAll();

        IEnumerable<TEntity> SelectAllCreated();

        IEnumerable<TEntity> SelectAllDeleted();

        IEnumerable<TEntity> SelectAllUpdated();

        int InsertAll(IEnumerable<TEntity> items, bool markDirty = true);

        bool InsertOrUpdateAll(IEnumerable<TEntity> items, bool markDirty = true);

        bool InsertOrUpdate(TEntity item, bool markDirty = true);

        int Insert(TEntity item, bool markDirty = true);

        int Update(TEntity item, bool markDirty = true);

        int DeleteAll();

        int Delete(TEntity item, bool markDirty = true);

        TEntity Select(int id);

        bool Exists(int id);

        int DeleteAllById(IEnumerable<int> toDelete, bool markDirty = true);

        /// <summary>
        /// Returns entity even if marked as deleted
        /// </summary>
        TEntity HardSelect(int id);
    }

    public interface IDocumentDataAccess : IDataAccess<Document>
    {
        IEnumerable<Document> SelectAll(string nameFilter = "");
    }

    public interface IUserDataAccess : IDataAccess<User>
    {
    }

    public interface ILogEventDataAccess : IDataAccess<LogEvent>
    {
    }

    /// <summary>
    /// This and IDailyLogHeaderDataAccess both bind the same DailyLogHeader entity without adding
    /// members.
    /// </summary>
    public interface ILogHeaderDataAccess : IDataAccess<DailyLogHeader>
    {
    }

    public interface IDailyLogHeaderDataAccess : IDataAccess<DailyLogHeader>
    {
    }

    public interface ITripDataAccess : IDataAccess<Trip>
    {
    }

    public interface ITripStopDataAccess : IDataAccess<TripStop>
    {
    }

    public interface IPoiDataAccess : IDataAccess<Poi>
    {
    }

    public interface ITripCheckinDataAccess : IDataAccess<TripCheckin>
    {
    }

    public interface IDvirDataAccess : IDataAccess<Dvir>
    {
    }

    public interface IImageDataAccess : IDataAccess<Image>
    {
        IEnumerable<Image> SelectForDocument(int documentId);
    }

    public interface IAtlasLocationDataAccess : IDataAccess<AtlasLocation>
    {
        IEnumerable<AtlasPlaceFilter> GetPlacesForFilter();

        IEnumerable<AtlasLocation> Search(string name,
            IEnumerable<Tuple<string, string>> imageCodesAndTypes = null, IEnumerable<string> features = null,
            int recordsLimit = 0,
            double? latStart = null, double? lngStart = null, double? latEnd = null, double? lngEnd = null);
    }

    public interface IAtlasCityDataAccess : IDataAccess<AtlasCity>
    {
        IEnumerable<AtlasCity> GetCitiesLike(string name, int limit = 0);
    }

    public interface IAtlasTagDataAccess : IDataAccess<AtlasTag>
    {
        IEnumerable<AtlasTag> GetTagsLike(string name, int limit = 0);
    }

    public interface ISyncDataAccess
    {
        void DeleteAllData();

        bool CheckIsSynced();
    }
}
