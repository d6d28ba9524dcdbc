/*
 * Registration details for a new user: name, email, login and password, a numeric time zone with
 * its name, a nullable time zone id and a display id.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class UserRegistrationData
	{
		public string FirstName { get; set; }
			
		public string LastName { get; set; }
	
		public string Email { get; set; }
	
		public string Login { get; set; }
	
		public string Password { get; set; }
	
		public int TimeZone { get; set; }
	
		public string TimeZoneName { get; set; }
	
		public string UserDisplayId { get; set; }

		public int? TimeZoneId { get; set; }
	}
}
