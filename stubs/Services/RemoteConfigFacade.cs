// Stand-in for the maker's remote config service (MirevexEngine.BaaS): reads a local JSON file in place of the server and offers the clamping Set*Helpers.
using System;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

namespace MirevexEngine.BaaS
{
    public static class RemoteConfigFacade
    {
        const string DEBUG_LOG_PREFIX = "[RemoteConfigFacade] ";
        const string ENV_CONFIG_PATH = "GAME_REMOTE_CONFIG";
        const string DEFAULT_CONFIG_FILE = "RemoteConfig.json";

        static JsonData _config;
        static string _configPath;

        /// <summary>
        /// The whole config, read from the file named by GAME_REMOTE_CONFIG (default:
        /// RemoteConfig.json beside the program). Read again when that setting changes.
        /// </summary>
        public static JsonData _pConfig
        {
            get
            {
                string path = ConfigPath();
                if (_config == null || path != _configPath)
                    Load(path);
                return _config;
            }
        }

        #region Public_Methods

        /// <summary>
        /// The config's top-level entry of that key, or null when the config has none.
        /// </summary>
        public static JsonData GetSection(string key)
        {
            JsonData config = _pConfig;
            return config.Contains(key) ? config[key] : null;
        }

        /// <summary>
        /// When data holds a number under key, clamps it to [min, max] and writes it to field.
        /// logName names the field in the log. Returns whether the field changed.
        /// </summary>
        public static bool SetIntHelper(string logName, ref int field, JsonData data, string key, int min, int max)
        {
            double value;
            if (!TryReadNumber(logName, data, key, min, max, out value))
                return false;
            return Apply(logName, ref field, (int)Math.Round(value));
        }

        public static bool SetFloatHelper(string logName, ref float field, JsonData data, string key, float min, float max)
        {
            double value;
            if (!TryReadNumber(logName, data, key, min, max, out value))
                return false;
            return Apply(logName, ref field, (float)value);
        }

        public static bool SetDoubleHelper(string logName, ref double field, JsonData data, string key, double min, double max)
        {
            double value;
            if (!TryReadNumber(logName, data, key, min, max, out value))
                return false;
            return Apply(logName, ref field, value);
        }

        #endregion

        #region Private_Methods

        static string ConfigPath()
        {
            string path = Environment.GetEnvironmentVariable(ENV_CONFIG_PATH);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppContext.BaseDirectory, DEFAULT_CONFIG_FILE);
            return path;
        }

        static void Load(string path)
        {
            _configPath = path;
            _config = JsonFiles.ReadObject(path, DEBUG_LOG_PREFIX, "No config file at " + path + "; every value keeps its default");
            if (_config != null)
            {
                Debug.Log(DEBUG_LOG_PREFIX + "Loaded " + path + " (" + _config.Count + " sections)");
                return;
            }
            _config = new JsonData();
            _config.SetJsonType(JsonType.Object);
        }

        /// <summary>
        /// Reads the number (or numeric string) under key and clamps it; false when there is none.
        /// </summary>
        static bool TryReadNumber(string logName, JsonData data, string key, double min, double max, out double value)
        {
            value = 0;

            if (data == null || !data.Contains(key))
                return false;

            JsonData entry = data[key];
            if (entry == null)
                return false;

            if (entry.IsInt)
                value = (int)entry;
            else if (entry.IsLong)
                value = (long)entry;
            else if (entry.IsDouble)
                value = (double)entry;
            else if (!entry.IsString || !double.TryParse((string)entry, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                Debug.LogWarning(DEBUG_LOG_PREFIX + logName + ": " + key + " is not a number: " + entry.ToJson());
                return false;
            }

            if (value < min || value > max)
            {
                double clamped = Math.Min(Math.Max(value, min), max);
                Debug.LogWarning(DEBUG_LOG_PREFIX + logName + ": " + key + " = " + value.ToString(CultureInfo.InvariantCulture)
                    + " clamped to " + clamped.ToString(CultureInfo.InvariantCulture));
                value = clamped;
            }

            return true;
        }

        static bool Apply<T>(string logName, ref T field, T value) where T : IEquatable<T>
        {
            if (field.Equals(value))
                return false;

            Debug.Log(DEBUG_LOG_PREFIX + logName + ": " + Convert.ToString(field, CultureInfo.InvariantCulture)
                + " -> " + Convert.ToString(value, CultureInfo.InvariantCulture));
            field = value;
            return true;
        }

        #endregion
    }
}
