// Stand-in of the game's .NET script hook API: not the real hook, and no game behind it.
// Only the members that src/SilenceController.cs uses, and what the stand-in game needs to drive them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GTA
{
    /// <summary>
    /// Base of every script. The hook creates each class that derives from it and raises Tick
    /// every Interval ms.
    /// </summary>
    public abstract class Script
    {
        protected Script()
        {
            // Silence.net.dll reads Silence.ini beside it.
            string dll = GetType().Assembly.Location;
            Settings = new SettingsFile(Path.Combine(Path.GetDirectoryName(dll), Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(dll)) + ".ini"));
        }

        public SettingsFile Settings { get; private set; }
        public event EventHandler Tick;
        public int Interval { get; set; }
        public Player Player { get { return Game.LocalPlayer; } }

        public bool Exists(object thing)
        {
            return Game.Exists(thing);
        }

        /// <summary>What the hook does every Interval ms: the stand-in game calls it.</summary>
        public void RaiseTick()
        {
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// An INI file: "[category]" opens a section, "name=value" sets a value. A missing file,
    /// section or name gives the caller's default.
    /// </summary>
    public class SettingsFile
    {
        readonly string path;
        readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SettingsFile(string path)
        {
            this.path = path;
            Load();
        }

        public void Load()
        {
            values.Clear();
            if (!File.Exists(path))
                return;
            string category = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    category = line.Substring(1, line.Length - 2).Trim();
                else if (equals > 0)
                    values[category + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        string GetValue(string name, string category)
        {
            string value;
            return values.TryGetValue(category + "\n" + name, out value) ? value : null;
        }

        public Keys GetValueKey(string name, string category, Keys defaultValue)
        {
            Keys key;
            return Enum.TryParse(GetValue(name, category), true, out key) ? key : defaultValue;
        }

        public bool GetValueBool(string name, string category, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetValue(name, category), out value) ? value : defaultValue;
        }

        public float GetValueFloat(string name, string category, float defaultValue)
        {
            float value;
            return float.TryParse(GetValue(name, category), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
