/*
 * Makes Json.NET write and read DateTime values as month/day/year dates only, formatted with the
 * culture from Config.CultureInfo.
 */
using System.Globalization;
using TELLALIX.Mobile.Core.Utility.Configuration;
using Newtonsoft.Json.Converters;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Converters
{
	public class CustomDateTimeConverter : IsoDateTimeConverter
	{
		public CustomDateTimeConverter()
		{
			DateTimeFormat = "MM/dd/yyyy";
			Culture = Config.CultureInfo;
		}
	}
}
