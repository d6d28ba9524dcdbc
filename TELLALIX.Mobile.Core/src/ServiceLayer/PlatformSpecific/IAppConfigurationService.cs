namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    /// <summary>
    /// Service to get and set application properties.
    /// </summary>
    public interface IAppConfigurationService
    {
        /// <summary>
        /// Gets a setting value indicating a string value.
        /// </summary>
        /// <param name="key">Key used for identifying value.</param>
        /// <param name="defaultValue">Default value if data doesn't exist.</param>
        /// <returns>String value.</returns>
        string GetString(string key, string defaultValue);

        /// <summary>
        /// Sets a string setting value or removes it if null.
        /// </summary>
        /// <param name="key">Key used for identifying value.</param>
        /// <param name="value">String value.</param>
        void SetString(string key, string value);

        /// <summary>
        /// Gets a setting value indicating a boolean value.
        /// </summary>
        /// <param name="key">Key used for identifying value.</param>
        /// <param name="defaultValue">Default value if data doesn't exist.</param>
        /// <returns>boolean value.</returns>
        bool GetBool(string key, bool defaultValue);

        /// <summary>
        /// Sets a boolean setting value or removes it if null.
        /// </summary>
        /// <param name="key">Key used for identifying value.</param>
        /// <param name="value">Boolean value.</param>
        void SetBool(string key, bool value);

        /// <summary>
        /// Gets a setting value indicating an int value.
        /// </summary>
        /// <param name="key">Key used for identifying value.</param>
        /// <param name="defaultValue">Default value if data doesn't exist.</param>
        /// <returns>int value.</returns>
        int GetInt(string key, int defaultValue);

        /// <summary>
        /// Sets a int setting value or removes it if null.
        /// </summary>
        /// <param name="key">Key used for identifying value.</param>
        /// <param name="value">int value.</param>
        void SetInt(string key, int value);

        /// <summary>
        /// Gets the app version number.
        /// </summary>
        /// <returns>The app version number.</returns>
        int GetAppVersion();
    }
}
