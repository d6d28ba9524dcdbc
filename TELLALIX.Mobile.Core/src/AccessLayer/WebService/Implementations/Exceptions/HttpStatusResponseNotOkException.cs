/*
 * Exception carrying a non-success HTTP status code and the response text. The message joins both:
 * code 404 with text "x" gives "Response status code: 404\nMessage:\nx", while HttpMessage keeps
 * only the text.
 */
using System;
using System.Net;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions
{
	public class HttpStatusResponseNotOkException : Exception
	{
		public string HttpMessage { get; private set; }

		public int StatusCode { get; private set; }

		public HttpStatusResponseNotOkException(string message, HttpStatusCode httpStatusCode) : this(message, (int)httpStatusCode) { StatusCode = (int)httpStatusCode; }

		public HttpStatusResponseNotOkException(string message, int httpStatusCode)
			: base(string.Format("Response status code: {0}\nMessage:\n{1}", httpStatusCode, message))
		{
			HttpMessage = message;
			StatusCode = httpStatusCode;
		}
	}
}
