/*
 * Exception that wraps the underlying error from a failed deserialization under a fixed message.
 */
using System;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions
{
	public class DeserializationException : Exception
	{
		public DeserializationException(Exception innerException) : base("Error on deserialization", innerException) {}
	}
}
