/*
 * Timestamped latitude/longitude sample with an optional accuracy value.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities
{
    public class DriverLocation
    {
        public DateTime DateCreation { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public double? Accuracy { get; set; }
    }
}
