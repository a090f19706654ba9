// Stand-in for the BepInEx plug-in loader: only the members that the plug-in uses. The config
// part does the real work: each plug-in's settings live in BepInEx/config/<GUID>.cfg under the
// game's folder (the working directory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Name and Version are ignored in this stub, unlike BepInEx, whose attribute also keeps
        /// them as properties.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            this.Config = new ConfigFile("BepInEx/config/" + info.GUID + ".cfg");
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        /// <summary>
        /// The setter is internal in this stub, so plug-in code cannot change a value as it can
        /// with the public setter in BepInEx.
        /// </summary>
        public T Value { get; internal set; }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            this.Description = description;
            this.AcceptableValues = acceptableValues;
        }

        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T min, max;

        public AcceptableValueRange(T minValue, T maxValue)
        {
            this.min = minValue;
            this.max = maxValue;
        }

        public override object Clamp(object value)
        {
            if (this.min.CompareTo(value) > 0) return this.min;
            if (this.max.CompareTo(value) < 0) return this.max;
            return value;
        }

        public override string ToString() => $"from {this.min} to {this.max}";
    }

    public class ConfigFile
    {
        private readonly string path;
        // Values the user wrote, by section and key
        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();
        // Bound entries as written: section, then comment lines and "key = value"
        private readonly List<(string Section, string Text)> entries = new List<(string, string)>();

        public ConfigFile(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && equals > 0) this.saved[section + "/" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(section, key, defaultValue, new ConfigDescription(description));
        }

        // Reads the user's value back, clamped to its range; one that does not parse keeps the default
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
        {
            T value = defaultValue;
            if (this.saved.TryGetValue(section + "/" + key, out string text))
            {
                try
                {
                    value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
                }
                catch (Exception)
                {
                    // Keeps the default
                }
            }
            AcceptableValueBase range = description.AcceptableValues;
            if (range != null) value = (T)range.Clamp(value);

            // Binding the same section and key twice here adds a second block and a new entry,
            // whereas BepInEx returns the entry it already holds.
            this.entries.Add((section, $"# {description.Description}\n# Default: {defaultValue}{(range == null ? "" : ", " + range)}\n{key} = {value}\n"));
            Save();
            return new ConfigEntry<T> { Value = value };
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.path));
            IEnumerable<string> sections = this.entries.GroupBy(e => e.Section).Select(g => $"[{g.Key}]\n\n" + string.Concat(g.Select(e => e.Text + "\n")));
            File.WriteAllText(this.path, string.Concat(sections));
        }
    }
}
