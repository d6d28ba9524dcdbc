using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests
{
	/// <summary>
	///     Пользователь идентифицируемый в системе по DriverId и Token,
	///     а также по дополнительно DeviceToken в DTO <see cref="UserDeviceToken" />.
	/// </summary>
	public class UserIdentity
	{
		/// <summary>
		/// ID водителя.
		/// </summary>
		[JsonProperty(PropertyName = "DriverId")]
		public int DriverId { get; set; }

		/// <summary>
		/// Токен для идентификации.
		/// </summary>
		[JsonProperty(PropertyName = "Token")]
		public string Token { get; set; }
	}

	/// <summary>
	///     Пользователь идентифицируемый в системе по DriverId и Token,
	///     а также по дополнительно DeviceToken в DTO <see cref="UserDeviceToken" />.
	/// </summary>
	public class UserDeviceToken : UserIdentity
	{
		/// <summary>
		/// ID устройства.
		/// </summary>
		[JsonProperty("DeviceId")]
		public string DeviceId { get; set; }

		/// <summary>
		/// ID пользователя.
		/// </summary>
		[JsonProperty("UserId")]
		public int UserId { get; set; }

		/// <summary>
		///     ОС устройства.
		/// </summary>
		[JsonProperty("Platform")]
		public string Platform
		{
			get { return "Xamarin-Android"; }
		}

		/// <summary>
		/// TOKEN для пуш-уведомлений.
		/// </summary>
		[JsonProperty("NotificationToken")]
		public string NotificationToken { get; set; }
	}
}
