namespace TELLALIX.Mobile.Core.Entities.Enums
{
    public enum InspectionMode
    {
        /// <summary>
        /// As while generating pdf.
        /// </summary>
        Pdf,

        /// <summary>
        /// As we want to show it on the screens.
        /// </summary>
        Screen
    }
}
