// Stand-in for the Android app's preferences (IAppConfigurationService): the values are kept in a JSON file in a folder.
namespace Stubs.Platform
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using Newtonsoft.Json;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class AppConfigurationService : IAppConfigurationService
    {
        private readonly string _path;
        private readonly int _appVersion;
        private readonly Dictionary<string, string> _values;

        /// <param name="folder">The folder of the configuration file (created when missing).</param>
        /// <param name="appVersion">The version number of the app.</param>
        public AppConfigurationService(string folder, int appVersion)
        {
            Directory.CreateDirectory(folder);
            _path = Path.Combine(folder, "configuration.json");
            _appVersion = appVersion;
            _values = File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path))
                : new Dictionary<string, string>();
        }

        public string GetString(string key, string defaultValue)
        {
            lock (_values)
            {
                string value;
                return _values.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public void SetString(string key, string value)
        {
            lock (_values)
            {
                if (value == null)
                {
                    _values.Remove(key);
                }
                else
                {
                    _values[key] = value;
                }
                // written beside, then moved over: a write cut short leaves the previous file
                var written = _path + "." + Path.GetRandomFileName();
                File.WriteAllText(written, JsonConvert.SerializeObject(_values, Formatting.Indented));
                File.Move(written, _path, true);
            }
        }

        public bool GetBool(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public void SetBool(string key, bool value)
        {
            SetString(key, value.ToString());
        }

        public int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public int GetAppVersion()
        {
            return _appVersion;
        }
    }
}
