using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Server addresses, composed from <see cref="Settings"/> each time they are read.
    /// Calls (all POST):  {Settings.Url}/account/{Name}, {Settings.Url}/driver/{Name}, {Settings.Url}/triporder/{Name}.
    /// Entity API:        {Settings.VersionedUrl}/v2/{EntityTypes}              GET Index (?since=&amp;begin=&amp;end=&amp;tripId=), POST Create
    ///                    {Settings.VersionedUrl}/v2/{EntityTypes}/{id}         GET Get, PUT Update, DELETE Delete (answers 204)
    ///                    {Settings.VersionedUrl}/v2/{EntityTypes}/deleted      GET GetDeleted (?since=)
    ///                    {Settings.VersionedUrl}/v2/Documents/share            POST Share {email, ids}
    ///                    {Settings.VersionedUrl}/v2/Images/upload              POST Upload (multipart: "image" JSON, "file" bytes)
    ///                    {Settings.VersionedUrl}/v2/Images/{id}/url            GET GetPublicUrl
    /// {EntityTypes} is the enum member's name as written, e.g. LogHeaders, DVIR.
    /// </summary>
    public static class Urls
    {
        public enum EntityTypes
        {
            LogHeaders,
            LogEvents,
            DVIR,
            TripOrders,
            TripStops,
            Pois,
            TripCheckins,
            Documents,
            Images,
            DriverLocations,
            DriverCompanies
        }

        public enum Actions
        {
            Index,
            Create,
            Get,
            Update,
            Delete,
            GetDeleted,
            Share,
            Upload,
            GetPublicUrl
        }

        private static readonly Dictionary<Actions, string> ActionSegments = new Dictionary<Actions, string>
        {
            { Actions.GetDeleted, "deleted" },
            { Actions.Share, "share" },
            { Actions.Upload, "upload" },
            { Actions.GetPublicUrl, "url" }
        };

        public static string DriverGetDriverLogs => Driver("GetDriverLogs");

        public static string DriverAddOrEditLogHeader => Driver("AddOrEditLogHeader");

        public static string DriverGetLogHeaderByDate => Driver("GetLogHeaderByDate");

        public static string DriverSignHeader => Driver("SignHeader");

        public static string DriverIsSignatureExist => Driver("IsSignatureExist");

        public static string DriverGetSignature => Driver("GetSignature");

        public static string DriverGetPdf => Driver("GetPdf");

        public static string DriverSendSignature => Driver("SendSignature");

        public static string BuildActionForEntity(EntityTypes entityType, Actions action, int? id)
        {
            var url = $"{Settings.VersionedUrl}/v2/{entityType}";
            if (id.HasValue)
                url += "/" + id.Value;

            string segment;
            if (ActionSegments.TryGetValue(action, out segment))
                url += "/" + segment;
            return url;
        }

        private static string Driver(string name)
        {
            return $"{Settings.Url}/driver/{name}";
        }
    }
}
