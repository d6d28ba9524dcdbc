/*
 * Converts points of interest between the database Poi entity and the POI DTO, renaming fields
 * such as PoiCity to City and Lat/Lng to AddressLat/AddressLong. When writing to the database, a
 * blank state name is filled in from a fixed table keyed by StateId. Both methods return null for
 * a null item instead of throwing.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class PoiConverter
    {
        /// <summary>
        /// Keys run from 1 to 70 with 67 absent, so StateId 67, 0 or anything above 70 finds no
        /// name.
        /// </summary>
        private static readonly Dictionary<int, string> StateLookup = new Dictionary<int, string>{
            {1, "Other"},
            {2, "Alabama"},
            {3, "Alaska"},
            {4, "Arizona"},
            {5, "Arkansas"},
            {6, "California"},
            {7, "Colorado"},
            {8, "Connecticut"},
            {9, "Delaware"},
            {10, "Florida"},
            {11, "Georgia"},
            {12, "Hawaii"},
            {13, "Idaho"},
            {14, "Illinois"},
            {15, "Indiana"},
            {16, "Iowa"},
            {17, "Kansas"},
            {18, "Kentucky"},
            {19, "Louisiana"},
            {20, "Maine"},
            {21, "Maryland"},
            {22, "Massachusetts"},
            {23, "Michigan"},
            {24, "Minnesota"},
            {25, "Mississippi"},
            {26, "Missouri"},
            {27, "Montana"},
            {28, "Nebraska"},
            {29, "Nevada"},
            {30, "New Hampshire"},
            {31, "New Jersey"},
            {32, "New Mexico"},
            {33, "New York"},
            {34, "North Carolina"},
            {35, "North Dakota"},
            {36, "Ohio"},
            {37, "Oklahoma"},
            {38, "Oregon"},
            {39, "Pennsylvania"},
            {40, "Rhode Island"},
            {41, "South Carolina"},
            {42, "South Dakota"},
            {43, "Tennessee"},
            {44, "Texas"},
            {45, "Utah"},
            {46, "Vermont"},
            {47, "Virginia"},
            {48, "Washington"},
            {49, "West Virginia"},
            {50, "Wisconsin"},
            {51, "Wyoming"},
            {52, "Ontario"},
            {53, "Quebec"},
            {54, "British Columbia"},
            {55, "Alberta"},
            {56, "Manitoba"},
            {57, "Saskatchewan"},
            {58, "Nova Scotia"},
            {59, "New Brunswick"},
            {60, "Newfoundland and Labrador"},
            {61, "Prince Edward Island"},
            {62, "Northwest Territories"},
            {63, "Yukon"},
            {64, "Nunavut"},
            {65, "Washington DC"},
            {66, "Puerto Rico"},
            {68, "Guam"},
            {69, "US Virgin Islands"},
            {70, "American Samoa"},
        };

        /// <summary>
        /// Copies PoiSt straight into State, so a state name that ToEntity filled in from the
        /// lookup comes back as text. The DTO's StateId is not set from the row.
        /// </summary>
        public static POI ToDto(this DB.Poi item)
        {
            if(item == null)
                return null;

            return new POI
            {
                SyncType = item.SyncType,
                Id = item.Id,
                Address1 = item.PoiAddress1,
                City = item.PoiCity,
                Name = item.PoiName,
                State = item.PoiSt,
                PostalCode = item.PoiZipCode,
                AddressLat = item.Lat,
                AddressLong = item.Lng
            };
        }

        public static DB.Poi ToEntity(this POI item)
        {
            // A null DTO yields a null entity, so callers need to handle null before storing the
            // result.
            if(item == null)
                return null;

            // A non-blank State is kept as given; otherwise StateId is looked up. For example,
            // State "" with StateId 44 stores "Texas", while State "  " with StateId 67 stores
            // null. ContainsKey is checked before indexing, so a missing key gives null rather
            // than KeyNotFoundException.
            return new DB.Poi 
            {
                SyncType = item.SyncType,
                Id = item.Id,
                PoiAddress1= item.Address1,
                PoiCity = item.City,
                PoiName = item.Name,
                PoiSt = string.IsNullOrWhiteSpace(item.State) ? (StateLookup.ContainsKey(item.StateId) ? StateLookup[item.StateId] : null) : item.State,
                PoiZipCode = item.PostalCode,
                Lat = item.AddressLat,
                Lng = item.AddressLong
            };
        }
    }
}
