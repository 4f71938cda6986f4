// Stand-in for the BepInEx loader: plug-in base, paths, manager object, and a config file that reads and writes its file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
	public class BepInPlugin : Attribute
	{
		public readonly string Name;
		public BepInPlugin(string GUID, string Name, string Version) => this.Name = Name;
	}

	public class BepInDependency : Attribute
	{
		public enum DependencyFlags { HardDependency = 1 }
		public BepInDependency(string DependencyGUID, DependencyFlags Flags) { }
	}

	public abstract class BaseUnityPlugin : MonoBehaviour
	{
		protected Logging.ManualLogSource Logger { get; }
		protected BaseUnityPlugin() => Logger = new Logging.ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
	}

	public static class Paths
	{
		public static string ConfigPath => Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource
	{
		private readonly string sourceName;
		public ManualLogSource(string sourceName) => this.sourceName = sourceName;
		public void LogMessage(object data) => Console.WriteLine($"[Message:{sourceName}] {data}");
	}
}

namespace BepInEx.Bootstrap
{
	public static class Chainloader
	{
		public static GameObject ManagerObject { get; } = new GameObject("BepInEx_Manager");//plug-ins are added to it
	}
}

namespace BepInEx.Configuration
{
	public class ConfigDefinition
	{
		public readonly string Section, Key;
		public ConfigDefinition(string section, string key) { Section = section; Key = key; }
		public override string ToString() => Section + "." + Key;
	}

	public class ConfigEntry<T>
	{
		public T Value { get; set; }
		public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture);
	}

	public class ConfigFile
	{
		private readonly string path;
		private readonly Dictionary<string, (ConfigDefinition definition, string description, object value)> entries = new Dictionary<string, (ConfigDefinition, string, object)>();//a bound entry, or the text found in the file

		public ConfigFile(string configPath, bool saveOnInit)
		{
			path = configPath.Replace('\\', Path.DirectorySeparatorChar);//the host's Windows paths take either separator
			string section = "";
			foreach (string raw in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
			{
				string line = raw.Trim();
				int equals = line.IndexOf('=');
				if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
				else if (!line.StartsWith("#") && equals > 0)
				{
					var definition = new ConfigDefinition(section, line.Substring(0, equals).Trim());
					entries[definition.ToString()] = (definition, null, line.Substring(equals + 1).Trim());
				}
			}
			if (saveOnInit) Save();
		}

		/// <summary>
		/// Binding a key again here makes a new entry that replaces the old one and copies its
		/// value as text, whereas BepInEx hands back the entry already bound.
		/// </summary>
		public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
		{
			var definition = new ConfigDefinition(section, key);
			var entry = new ConfigEntry<T> { Value = defaultValue };
			if (entries.TryGetValue(definition.ToString(), out var found)) entry.Value = (T)Convert.ChangeType(found.value.ToString(), typeof(T), CultureInfo.InvariantCulture);
			entries[definition.ToString()] = (definition, description, entry);
			Save();
			return entry;
		}

		public bool TryGetEntry<T>(ConfigDefinition key, out ConfigEntry<T> entry)
		{
			entry = entries.TryGetValue(key.ToString(), out var found) ? found.value as ConfigEntry<T> : null;
			return entry != null;
		}

		/// <summary>
		/// Writes only section headers, descriptions and key = value lines, without the setting
		/// type and default value notes that BepInEx adds.
		/// </summary>
		public void Save()
		{
			var text = new List<string>();
			foreach (var section in entries.Values.GroupBy(e => e.definition.Section))
			{
				text.Add("[" + section.Key + "]");
				foreach (var e in section) text.AddRange(new[] { "", "## " + e.description, e.definition.Key + " = " + e.value });
				text.Add("");
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, text);
		}
	}
}
