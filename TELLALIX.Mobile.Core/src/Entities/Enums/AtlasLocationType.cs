/*
 * Lists atlas location kinds with fixed values 0 to 10, each tagged with a display text; the text
 * can differ from the name, as WeightStation carries Weigh Station. Because the values are
 * explicit, reordering members leaves stored numbers unchanged.
 */
namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum AtlasLocationType
    {
        [StringValue("Walmart")]
        Walmart = 0,
        [StringValue("Hotel")]
        Hotel = 1,
        [StringValue("Weigh Station")]
        WeightStation = 2,
        [StringValue("Rest Stop")]
        RestStop = 3,
        [StringValue("Truckstop")]
        TruckStop = 4,
        [StringValue("Truck Wash")]
        TruckWash = 5,
        [StringValue("Services")]
        Services = 6,
        [StringValue("Goodyear")]
        Goodyear = 7,
        [StringValue("Casino")]
        Casino = 8,
        [StringValue("Cardlock")]
        Cardlock = 9,
        [StringValue("Scale")]
        Scale = 10
    }
}
