namespace TELLALIX.Mobile.Core.Entities.DTO
{
	/// <summary>
	/// The profile and token the Facebook sign-in hands over.
	/// </summary>
	public class FacebookData
	{
		public string Id { get; set; }

		public string Email { get; set; }

		public string First_name { get; set; }

		public string Last_name { get; set; }

		public string FacebookToken { get; set; }
	}
}
