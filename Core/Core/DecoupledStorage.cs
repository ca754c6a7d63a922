/*
 * Keeps one page of settings in memory as sections of string keys and values. The constructor
 * loads the user's copy of the file if one exists, else the installed copy, through
 * GetSettingsReadPath. The typed Read and Write methods convert through invariant-culture text.
 * Any write or Clear marks the storage changed, and Dispose then writes everything to the user's
 * settings path, so callers must dispose the storage to keep their changes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using DevExpress.CodeRush.Common;

namespace DevExpress.CodeRush.Core
{
	// Settings of one category and page: sections of keys and values, kept in
	// <settings>/<category>/<page>.settings.xml and written back when disposed.
	public class DecoupledStorage : IDisposable
	{
		private string _RelativePath;
		private SortedList _Sections = new SortedList();
		private bool _Changed;

		public DecoupledStorage(string category, string pageName)
		{
			// For category "Editor" and page "Selection", this joins "Editor" and
			// "Selection.settings.xml" with the platform separator.
			_RelativePath = Path.Combine(category, pageName + ".settings.xml");
			string fileName = ZenmeRixPaths.GetInstance().GetSettingsReadPath(_RelativePath);
			if (File.Exists(fileName))
				Load(fileName);
		}

		private void Load(string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			// Only section elements directly under the root count, and only key elements directly
			// under those. A missing name attribute reads as an empty string, and a repeated key
			// keeps its last value.
			foreach (XmlElement section in document.DocumentElement.SelectNodes("section"))
				foreach (XmlElement key in section.SelectNodes("key"))
					GetSection(section.GetAttribute("name"))[key.GetAttribute("name")] = key.InnerText;
		}

		private void Save()
		{
			// Saving always writes to the user's path, even when the data was read from the
			// installed copy; the installed copy stays untouched.
			string fileName = ZenmeRixPaths.GetInstance().GetSettingsWritePath(_RelativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartElement("storage");
				foreach (DictionaryEntry section in _Sections)
				{
					writer.WriteStartElement("section");
					writer.WriteAttributeString("name", (string)section.Key);
					foreach (DictionaryEntry key in (SortedList)section.Value)
					{
						writer.WriteStartElement("key");
						writer.WriteAttributeString("name", (string)key.Key);
						writer.WriteString((string)key.Value);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			// The flag is reset so a second Dispose does not write the file again.
			_Changed = false;
		}

		/// <summary>
		/// Creates the section on first use. Read and GetKeys look sections up without creating
		/// them.
		/// </summary>
		private SortedList GetSection(string section)
		{
			SortedList result = (SortedList)_Sections[section];
			if (result == null)
			{
				result = new SortedList();
				_Sections.Add(section, result);
			}
			return result;
		}

		private string Read(string section, string key)
		{
			SortedList values = (SortedList)_Sections[section];
			// Null means the key is missing, and the typed readers turn that into their default
			// value.
			return values == null ? null : (string)values[key];
		}

		private void Write(string section, string key, string value)
		{
			GetSection(section)[key] = value;
			_Changed = true;
		}

		public string[] Sections
		{
			get
			{
				string[] result = new string[_Sections.Count];
				_Sections.Keys.CopyTo(result, 0);
				return result;
			}
		}

		public string[] GetKeys(string section)
		{
			SortedList values = (SortedList)_Sections[section];
			if (values == null)
				return new string[0];
			string[] result = new string[values.Count];
			values.Keys.CopyTo(result, 0);
			return result;
		}

		public void Clear()
		{
			_Sections.Clear();
			// Clearing marks the storage changed, so Dispose writes a file with no sections that
			// replaces the user's copy.
			_Changed = true;
		}

		public string ReadString(string section, string key)
		{
			return ReadString(section, key, String.Empty);
		}
		public string ReadString(string section, string key, string defaultValue)
		{
			string value = Read(section, key);
			return value == null ? defaultValue : value;
		}
		public void WriteString(string section, string key, string value)
		{
			Write(section, key, value);
		}

		public bool ReadBoolean(string section, string key, bool defaultValue)
		{
			string value = Read(section, key);
			// Convert.ToBoolean accepts "True" or "False" in any case. It throws FormatException
			// on other text, such as "yes".
			return value == null ? defaultValue : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}
		public void WriteBoolean(string section, string key, bool value)
		{
			Write(section, key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public int ReadInt32(string section, string key, int defaultValue)
		{
			string value = Read(section, key);
			return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		public void WriteInt32(string section, string key, int value)
		{
			Write(section, key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public object ReadEnum(string section, string key, Type enumType, object defaultValue)
		{
			string value = Read(section, key);
			// Parsing ignores case, so "novice" reads as Novice. WriteEnum stores ToString output,
			// and Enum.Parse also accepts its flag combinations such as "A, B". Text that names no
			// value throws ArgumentException.
			return value == null ? defaultValue : Enum.Parse(enumType, value, true);
		}
		public void WriteEnum(string section, string key, object value)
		{
			Write(section, key, value.ToString());
		}

		public void Dispose()
		{
			if (_Changed)
				Save();
		}
	}
}
