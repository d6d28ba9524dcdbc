/*
 * Represents one status row in a list. Background alternates by position: even rows get gray 51
 * and odd rows gray 67 on each channel, both fully opaque.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO
{
    using Cirrious.CrossCore.UI;

    public class StatusItem
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public int Position { get; set; }

        public MvxColor Background
        {
            get
            {
                if (this.Position % 2 == 0)
                {
                    return new MvxColor(51, 51, 51, 255);
                }
                return new MvxColor(67, 67, 67, 255);
            }
        }
    }
}
