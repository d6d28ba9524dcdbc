/*
 * Flat view of a trip stop and its point of interest for list display. It adds coordinates and
 * works out the text and color shown for each row.
 */
using System;
using Cirrious.CrossCore.UI;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class TripStopPOI
	{
		// POI
		public string POI_Name { get; set; }
		public string POI_address1 { get; set; }
		public string POI_city { get; set; }
		public string POI_st { get; set; }
		public string POI_zip_code { get; set; }

		// Stop
		public int StopType { get; set; }
		public int? Sequence { get; set; }
		public DateTime? Arrival { get; set; }
		public DateTime? Departure { get; set; }
		public float? StopWeight { get; set; }
		public string ContactName { get; set; }
		public string ContactPhone { get; set; }
		public string Notes { get; set; }

		// extension
		public double Lat { get; set; }
		public double Lng { get; set; }

		// UI variables
		public int Position { get; set; }
		public MvxColor Background
		{
			get
			{
				// Rows alternate shade by the parity of Position. Positions 0, 2 and 4 get (51,
				// 51, 51), and odd positions, negative ones included, get (67, 67, 67), all fully
				// opaque.
				return Position % 2 == 0 ? new MvxColor(51, 51, 51, 255) : new MvxColor(67, 67, 67, 255);
			}
		}

		// UI property
		public string StopTypeString
		{
			get
			{
				// Casts the code to TripStopType, so a code with no named member is shown as its
				// number.
				return ((TripStopType)this.StopType).ToString();
			}
		}
		public string SequenceString
		{
			get
			{
				// A Sequence of 2 gives "(Stop 2)", and a null Sequence gives "(Stop )".
				var sequenceText = "(Stop " + Sequence + ")";
				return sequenceText;
			}
		}
		public string POI_City_State
		{
			get
			{
				return POI_city + ", " + POI_st;
			}
		}

		public bool CanCheckIn { get; set; }
		public bool Visible { get; set; }
		public bool HasCheckedIn { get; set; }
	}
}
