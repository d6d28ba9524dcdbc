/*
 * Checks that MvxJsonConverter reads a log event from the server's JSON field names and writes it
 * back without losing values.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.BusinessLayer;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests
{
    public class JsonConverterTests
    {
        [Fact]
        public void LogEventRoundTripsThroughTheServerNames()
        {
            var converter = new MvxJsonConverter();
            var json = "{\"Id\":7,\"Status\":2,\"Long\":-80.5,\"City\":\"Tampa\",\"Started\":\"2026-12-01T08:30:00Z\"}";

            var logEvent = converter.DeserializeObject<LogEvent>(json);

            Assert.Equal(7, logEvent.Id);
            Assert.Equal(-80.5, logEvent.Long);
            Assert.Equal("Tampa", logEvent.City);
            // The time was sent with a Z suffix, so it is compared after conversion to UTC,
            // whatever kind the converter returned.
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 0), logEvent.Started.ToUniversalTime());
            // A second pass through SerializeObject and DeserializeObject must keep Started and
            // Status.
            var back = (LogEvent)converter.DeserializeObject(typeof(LogEvent), converter.SerializeObject(logEvent));
            Assert.Equal(logEvent.Started, back.Started);
            Assert.Equal(2, back.Status);
        }
    }
}
