/*
 * Reads an .ini file into memory when constructed. Sections are kept in the order first seen, and
 * each section's keys are kept as name-value pairs in insertion order. GetValue and SetValue work
 * on that in-memory copy, and UpdateFile rewrites the whole file from it.
 */
using System;
using System.Collections;
using System.IO;

namespace DevExpress.CodeRush.Core
{
	// An .ini file: [section] lines of key=value. Changes are written by UpdateFile.
	public class IniFile
	{
		private string _FileName;
		private ArrayList _Sections = new ArrayList();
		private Hashtable _Values = new Hashtable();

		public IniFile(string fileName)
		{
			_FileName = fileName;
			if (!File.Exists(fileName))
				return;
			// Pairs that appear before any [section] line go under the empty section name.
			string section = String.Empty;
			foreach (string line in File.ReadAllLines(fileName))
			{
				string text = line.Trim();
				if (text.StartsWith("[") && text.EndsWith("]"))
					section = text.Substring(1, text.Length - 2);
				else if (text.IndexOf('=') > 0)
					SetValue(section, text.Substring(0, text.IndexOf('=')).Trim(), text.Substring(text.IndexOf('=') + 1).Trim());
			}
		}

		/// <summary>
		/// Creates the section on first use and appends it, which fixes its place in the written
		/// file.
		/// </summary>
		private ArrayList Keys(string section)
		{
			ArrayList keys = (ArrayList)_Values[section];
			if (keys == null)
			{
				_Sections.Add(section);
				keys = new ArrayList();
				_Values[section] = keys;
			}
			return keys;
		}

		public bool ValueExists(string section, string key)
		{
			return GetValue(section, key) != null;
		}
		// The value, or null when there is none.
		public string GetValue(string section, string key)
		{
			// Section names are matched with case but keys are not, so "Key" finds "key".
			ArrayList keys = (ArrayList)_Values[section];
			if (keys != null)
				foreach (string[] pair in keys)
					if (String.Compare(pair[0], key, true) == 0)
						return pair[1];
			return null;
		}
		public void SetValue(string section, string key, string value)
		{
			ArrayList keys = Keys(section);
			foreach (string[] pair in keys)
				if (String.Compare(pair[0], key, true) == 0)
				{
					pair[1] = value;
					return;
				}
			keys.Add(new string[] { key, value });
		}

		public void UpdateFile()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_FileName)));
			using (StreamWriter writer = new StreamWriter(_FileName))
				foreach (string section in _Sections)
				{
					writer.WriteLine("[{0}]", section);
					foreach (string[] pair in (ArrayList)_Values[section])
						writer.WriteLine("{0}={1}", pair[0], pair[1]);
					writer.WriteLine();
				}
		}
	}
}
