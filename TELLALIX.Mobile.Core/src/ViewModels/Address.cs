namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// A place the geocoder finds for a position.
    /// </summary>
    public class Address
    {
        public string City { get; set; }

        public string State { get; set; }
    }
}
