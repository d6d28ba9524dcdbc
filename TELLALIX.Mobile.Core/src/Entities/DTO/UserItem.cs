/*
 * Minimal user reference made of a numeric id plus first and last name.
 */
namespace TELLALIX.Mobile.Core.Entities.DTO
{
	public class UserItem
	{
		public int UserId { get; set; }
		public string FirstName { get; set; }

		public string LastName { get; set; }
	}
}
