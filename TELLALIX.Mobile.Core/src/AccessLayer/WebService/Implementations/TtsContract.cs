/*
 * Turns text into speech by posting it to the Google Translate TTS endpoint with English as the
 * language. The call blocks until the response arrives, returns the response content on a success
 * status, and throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations {
    public class TtsContract : ITtsContract {
        public Object GetTts(String text) {
            // Null or empty input is replaced by a fixed phrase, so a request is always sent.
            if (String.IsNullOrEmpty(text)) {
                text = "No text to speach";
            }
            var httpClient = new HttpClient();

            var values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("q", text));
            values.Add(new KeyValuePair<string, string>("tl", "en"));

            var content = new FormUrlEncodedContent(values);

            // The text is sent twice, escaped in the query string and form-encoded in the body.
            var url = new Uri($"http://translate.google.com/translate_tts?q={Uri.EscapeDataString(text)}&tl=en");


            var postAsync = httpClient.PostAsync(url, content);
            // Blocks the calling thread until the post completes.
            var response = postAsync.Result;

            if (response.IsSuccessStatusCode) {
                return response.Content;
            }

            throw new Exception("Can't make text to spech");
        }
    }
}
