/*
 * Presents one trip as a list row, turning raw ids, status, dates, origin and destination into
 * display text and a row color. CreatedValue and CreatedTitle agree on which date is shown,
 * preferring the pickup date over the creation date. ToString joins them with the load reference
 * and route, and ToShortString shows only the route.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO
{
    using TELLALIX.Mobile.Core.Entities.Enums;
    using TELLALIX.Mobile.Core.Utility.Configuration;
    using Cirrious.CrossCore.UI;

    using System;

    public class TripItem
    {
        public int TripOrderId { get; set; }

        public int DriverId { get; set; }

        public int Status { get; set; }

        public DateTime? Created { get; set; }

        public DateTime? PickUpDate { get; set; }

        public string Origin { get; set; }

        public string Destination { get; set; }

        public int Position { get; set; }

        public string LoadReference { get; set; }

        public string CreatedValue
        {
            get
            {
                if (this.PickUpDate == null)
                {
                    // Dates are formatted as MM/dd/yyyy with Config.CultureInfo. With neither date
                    // set the value is empty, while the title still reads "Created: ".
                    return this.Created == null ? string.Empty : this.Created.Value.ToString("MM/dd/yyyy", Config.CultureInfo);
                }
                return this.PickUpDate.Value.ToString("MM/dd/yyyy", Config.CultureInfo);
            }
        }

        public string StatusString
        {
            get
            {
                // Maps the int status to a list heading; any value outside these four cases falls
                // through to "Unknown Trip:".
                switch(this.Status)
                {
                    case (int)TripOrderStatus.Assigned: //Upcoming
                        return "Next Trip:";
                    case (int)TripOrderStatus.InProgress: //Current
                        return "Current Trip:";
                    case (int)TripOrderStatus.Completed: //Past
                        return "Previous Trip:";
                    case (int)TripOrderStatus.Pending:
                        return "Pending Trip:";
                }

                return "Unknown Trip:";
            }
        }

        public MvxColor Background
        {
            get
            {
                // Alternates the same two shades as StatusItem, so both lists stripe alike; a
                // negative odd position counts as odd here too.
                if (this.Position % 2 == 0)
                {
                    return new MvxColor(51, 51, 51, 255);
                }
                return new MvxColor(67, 67, 67, 255);
            }
        }

        public string CreatedTitle
        {
            get
            {
                return this.PickUpDate == null ? "Created: " : "Pick Up Time: ";
            }
        }

        public override string ToString()
        {
            // Example: load "L1" from "A" to "B" with no dates gives "L1 - A -> B - Created: ".
            // With a pickup date, the title becomes "Pick Up Time: " followed by that date.
            string result = string.Format("{0} - {1} -> {2} - {3}{4}", LoadReference, Origin, Destination, CreatedTitle, CreatedValue);

            return result;
        }

        public string ToShortString()
        {
            // Shows only the route, such as "A -> B"; a null origin or destination shows as empty
            // beside the arrow.
            string result = string.Format("{0} -> {1}", Origin, Destination);

            return result;
        }
    }
}
