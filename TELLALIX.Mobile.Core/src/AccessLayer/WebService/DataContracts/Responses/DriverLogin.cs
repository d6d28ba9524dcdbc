/*
 * Response returned after a driver signs in: the session token and user id, profile and duty
 * settings, signature path, current driver status and message count, read by Newtonsoft.Json.
 */
using System;
using TELLALIX.Mobile.Core.Entities.Enums;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses
{
	public class DriverLogin
	{
		/// <summary>
		/// userId and token keep lowercase names matching their lowercase JSON keys, unlike the
		/// other members.
		/// </summary>
		[JsonProperty(PropertyName = "userId")]
		public int userId { get; set; }

		[JsonProperty(PropertyName = "token")]
		public string token { get; set; }

		[JsonProperty(PropertyName = "FirstName")]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "LastName")]
		public string LastName { get; set; }

		[JsonProperty(PropertyName = "Login")]
		public string Login { get; set; }

		[JsonProperty(PropertyName = "Email")]
		public string Email { get; set; }

		[JsonProperty(PropertyName = "Pass")]
		public string Pass { get; set; }

		/// <summary>
		/// TimeZoneId arrives as a string here, whereas the Registration and UserProfile requests
		/// send it as a nullable int.
		/// </summary>
		[JsonProperty(PropertyName = "TimeZoneId")]
		public string TimeZoneId { get; set; }

		[JsonProperty(PropertyName = "AutoChangeStatus")]
		public bool AutoChangeStatus { get; set; }

		[JsonProperty(PropertyName = "DutyCycleRuleId")]
		public int DutyCycleRuleId { get; set; }

		[JsonProperty(PropertyName = "RegistrationDate")]
		public DateTime RegistrationDate { get; set; }

		[JsonProperty(PropertyName = "LogsEnabled")]
		public bool? LogsEnabled { get; set; }

		[JsonProperty(PropertyName = "JustRegistered")]
		public bool JustRegistered { get; set; }

		[JsonProperty(PropertyName = "SignaturePath")]
		public string SignaturePath { get; set; }

		[JsonProperty(PropertyName = "DriverStatus")]
		public DriverStatus DriverStatus { get; set; }

		[JsonProperty(PropertyName = "MessageCount")]
		public int MessageCount { get; set; }
	}
}
