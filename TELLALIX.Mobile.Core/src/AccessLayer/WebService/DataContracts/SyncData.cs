/*
 * Carries one day's sync payload for JSON exchange: the date, the daily log header, the DVIR
 * record and that day's log events, each under a fixed property name.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts
{
  public class SyncData
  {
    [JsonProperty(PropertyName = "Date")]
    public DateTime Date { get; set; }

    [JsonProperty(PropertyName = "Header")]
    public DailyLogHeader Header { get; set; }

    [JsonProperty(PropertyName = "DVIR")]
    public Dvir Dvir { get; set; }

    [JsonProperty(PropertyName = "Logs")]
    public IEnumerable<LogEvent> Logs { get; set; }
  }
}
