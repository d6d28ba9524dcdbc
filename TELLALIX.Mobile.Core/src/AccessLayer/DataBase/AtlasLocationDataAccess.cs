/*
 * Reads the atlas Location table through the inherited ExecuteQuery helper in three ways: fetching
 * one row by id, listing the type and image-code pairs used to build place filters, and running a
 * search. The search SQL is assembled from optional name, feature, type/image-code, bounding-box
 * and limit arguments. Every method catches failures, logs them, and returns null or an empty
 * array instead of throwing. SQLite errors also log the query text. Because of this, callers
 * cannot tell a failed query from an empty result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;
using SQLite.Net;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
    public class AtlasLocationDataAccess : AtlasDbDataAccessBase<AtlasLocation>, IAtlasLocationDataAccess
    {
        #region Constructors

        public AtlasLocationDataAccess(ISQLiteAtlasConnectionFactory factory) : base(factory)
        {
        }

        #endregion

        #region IDataAccess<AtlasLocation> Members

        /// <summary>
        /// Returns the first matching row. It returns null both when no row has that id and when
        /// the query fails.
        /// </summary>
        public override AtlasLocation Select(int id)
        {
            try
            {
                var query = $"SELECT * FROM Location WHERE Id = ? LIMIT 1";
                var records = ExecuteQuery<AtlasLocation>(query, id);
                var record = records.FirstOrDefault();

                return record;
            }
            catch (SQLiteException sqle)
            {
                ("SELECT * FROM Location WHERE Id = ? LIMIT 1").Error("belrania.belrania");
                sqle.Log();
                return null;
            }
            catch (Exception ex)
            {
                ex.Log();
                return null;
            }
        }

        #endregion

        #region IAtlasLocationDataAccess Members

        public IEnumerable<AtlasPlaceFilter> GetPlacesForFilter()
        {
            try
            {
                // Hotels have ImageCode replaced by an empty string before DISTINCT applies. All
                // hotels therefore collapse into one filter entry, while other types keep one
                // entry per image code. Rows are ordered by Type.
                var query =
                    "SELECT DISTINCT CASE WHEN Type = 'Hotel' THEN '' ELSE ImageCode END AS ImageCode, Type FROM Location ORDER BY Type";
                var filterData = ExecuteQuery<AtlasPlaceFilter>(query);

                return filterData;
            }
            catch (SQLiteException sqle)
            {
                ("SELECT DISTINCT CASE WHEN Type = 'Hotel' THEN '' ELSE ImageCode END AS ImageCode, Type FROM Location ORDER BY Type")
                    .Error("belrania.belrania");
                sqle.Log();
                return new AtlasPlaceFilter[0];
            }
            catch (Exception ex)
            {
                ex.Log();
                return new AtlasPlaceFilter[0];
            }
        }

        /// <summary>
        /// Each supplied criterion narrows the result with AND, and arguments left at their
        /// defaults add no condition. Item1 of each tuple is the image code and Item2 is the type.
        /// </summary>
        public IEnumerable<AtlasLocation> Search(string name,
            IEnumerable<Tuple<string, string>> imageCodesAndTypes = null, IEnumerable<string> features = null,
            int recordsLimit = 0,
            double? latStart = null, double? lngStart = null, double? latEnd = null, double? lngEnd = null)
        {
            // Declared outside the try so the SQLite catch can log the SQL that was built. It is
            // not yet assigned the built text if the failure happens before assembly finishes.
            var query = string.Empty;

            try
            {
                var sb = new StringBuilder();
                // The always-true 1 = 1 lets each optional clause below begin with AND without
                // tracking whether it is the first.
                sb.Append("SELECT * FROM Location WHERE 1 = 1");

                // The bounding box applies only when all four values are given. BETWEEN expects
                // the lower bound first, so latStart and lngStart must not exceed latEnd and
                // lngEnd or nothing matches. Invariant formatting keeps a dot as the decimal
                // separator, writing 45.5 rather than 45,5 under a comma culture.
                if (latStart.HasValue && latEnd.HasValue && lngStart.HasValue && lngEnd.HasValue)
                    sb.Append(string.Format(
                        " AND ((Latitude BETWEEN {0} AND {2}) AND (Longitude BETWEEN {1} AND {3}))",
                        latStart.Value.ToString(CultureInfo.InvariantCulture),
                        lngStart.Value.ToString(CultureInfo.InvariantCulture),
                        latEnd.Value.ToString(CultureInfo.InvariantCulture),
                        lngEnd.Value.ToString(CultureInfo.InvariantCulture)
                        ));

                // The name goes through EscapeLikeString and then EscapeString before being placed
                // inside quoted LIKE patterns that declare backslash as their escape character.
                name = EscapeString(EscapeLikeString(name));
                var hasName = !string.IsNullOrEmpty(name);
                if (hasName)
                    sb.Append($" AND (Name LIKE '{name}%' ESCAPE '\\' OR Tags LIKE '%{name}%' ESCAPE '\\')");

                // Each recognised feature label adds its own AND condition that the mapped column
                // be neither NULL nor empty, so a location must have every requested feature.
                // Unrecognised labels leave featurePropName empty and add nothing.
                if (features != null && features.Any())
                    foreach (var feature in features)
                    {
                        var featurePropName = string.Empty;

                        switch (feature)
                        {
                            case "Bulk DEF":
                                featurePropName = "BulkDef";
                                break;
                            case "Fuel Lanes":
                                featurePropName = "FuelLanes";
                                break;
                            case "Parking":
                                featurePropName = "ParkingSpaces";
                                break;
                            case "Scales":
                                featurePropName = "Scales";
                                break;
                            case "Service Bays":
                                featurePropName = "ServiceBays";
                                break;
                            case "Showers":
                                featurePropName = "Showers";
                                break;
                            case "Truck Wash":
                                featurePropName = "TruckWash";
                                break;
                        }

                        if (!string.IsNullOrEmpty(featurePropName))
                            sb.Append(string.Format(" AND {0} IS NOT NULL AND {0} <> ''", featurePropName));
                    }

                // Pairs are OR-ed inside one parenthesised group. For ("A","Fuel") and
                // ("","Hotel") the clause becomes AND ((Type = 'Fuel' AND ImageCode = 'A') OR Type
                // = 'Hotel').
                if (imageCodesAndTypes != null && imageCodesAndTypes.Any())
                {
                    sb.Append(" AND (");
                    var imageCodesAndTypesCount = imageCodesAndTypes.Count();
                    for (var i = 0; i < imageCodesAndTypesCount; i++)
                    {
                        if (i > 0) sb.Append(" OR ");

                        var icAndTy = imageCodesAndTypes.ElementAt(i);
                        var ic = icAndTy.Item1;
                        ic = EscapeString(ic);

                        var ty = icAndTy.Item2;
                        ty = EscapeString(ty);

                        var hasImageCode = !string.IsNullOrEmpty(ic);
                        var hasType = !string.IsNullOrEmpty(ty);
                        if (hasImageCode && hasType)
                            sb.Append(string.Format("(Type = '{0}' AND ImageCode = '{1}')", ty, ic));
                        else if (!hasImageCode && hasType)
                            sb.Append(string.Format("Type = '{0}'", ty));
                        else if (hasImageCode)
                            sb.Append(string.Format("ImageCode = '{0}'", ic));
                    }
                    sb.Append(")");
                }

                // A limit of zero or less appends no LIMIT, so every match is returned.
                if (recordsLimit > 0)
                    sb.Append(string.Format(" LIMIT {0}", recordsLimit));

                query = sb.ToString();

                var locations = ExecuteQuery<AtlasLocation>(query);
                return locations;
            }
            catch (SQLiteException sqle)
            {
                // Logs the assembled SQL text alongside the exception.
                query.Error("belrania.belrania");
                sqle.Log();
                return new AtlasLocation[0];
            }
            catch (Exception ex)
            {
                ex.Log();
                return new AtlasLocation[0];
            }
        }

        #endregion
    }
}
