/*
 * Registers plug-in extensions in a demand-driven registry under their Category.Name key. A
 * PlugInExtension component registers itself when its designer initialisation ends outside design
 * mode, and is also handed to the loader if one exists. RegisterProxy instead builds an extension
 * from plain values, with the proxy flag set, and does not pass it to the loader. PropertyStore
 * holds each extension's string name/value pairs, kept sorted by name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.CodeRush.Common;

namespace DevExpress.CodeRush.Core
{
	public class PropertyStore
	{
		/// <summary>
		/// A SortedList keeps the keys ordered, so Names returns them sorted by the default
		/// comparer.
		/// </summary>
		private SortedList _Values = new SortedList();

		public void Add(string name, string value)
		{
			// Assigning through the indexer replaces the value of an existing name, where
			// SortedList.Add would throw on a duplicate.
			_Values[name] = value;
		}
		/// <summary>
		/// Returns null for a name that was never added, because the SortedList indexer gives null
		/// for a missing key.
		/// </summary>
		public string this[string name] { get { return (string)_Values[name]; } }
		public string[] Names
		{
			get
			{
				// The keys are copied into a new array, so changing the result leaves the store as
				// it is.
				string[] result = new string[_Values.Count];
				_Values.Keys.CopyTo(result, 0);
				return result;
			}
		}
	}

	// An extension point a plug-in fills; known by Category.Name.
	public class PlugInExtension : Component, ISupportInitialize
	{
		private string _Name = String.Empty;
		private string _Category = String.Empty;
		private string _DisplayName = String.Empty;
		private string _Description = String.Empty;
		/// <summary>
		/// Starts empty; RegisterProxy replaces it with whatever store the caller passes.
		/// </summary>
		private PropertyStore _Properties = new PropertyStore();

		public PlugInExtension()
		{
		}
		public PlugInExtension(IContainer container)
		{
			container.Add(this);
		}

		public string Name { get { return _Name; } set { _Name = value; } }
		public string Category { get { return _Category; } set { _Category = value; } }
		public string DisplayName { get { return _DisplayName; } set { _DisplayName = value; } }
		public string Description { get { return _Description; } set { _Description = value; } }
		/// <summary>
		/// For example, Category "Refactor" and Name "Inline" give "Refactor.Inline"; an unset
		/// category gives ".Inline".
		/// </summary>
		public string FullName { get { return _Category + "." + _Name; } }
		public PropertyStore Properties { get { return _Properties; } set { _Properties = value; } }

		public PropertyStore GetProperties()
		{
			return _Properties;
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			// Registration waits for EndInit, after the designer has set Name and Category, so
			// FullName is complete by then; in design mode nothing is registered.
			if (!DesignMode)
				CodeRush.PlugInExtensions.Register(this);
		}
	}

	public class CodeRushPlugInExtensions : DemandableRegistry
	{
		internal CodeRushPlugInExtensions() : base(DemandType.PlugInExtension)
		{
		}

		public void Register(PlugInExtension extension)
		{
			// The flag is false here and true for proxies in RegisterProxy.
			Add(extension.FullName, extension, false);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterPlugInExtension(extension);
		}
		public void RegisterProxy(string name, string category, string displayName, string description, PropertyStore properties)
		{
			// A proxy has no container and never goes through EndInit, so only this method
			// registers it.
			PlugInExtension proxy = new PlugInExtension();
			proxy.Name = name;
			proxy.Category = category;
			proxy.DisplayName = displayName;
			proxy.Description = description;
			proxy.Properties = properties;
			Add(proxy.FullName, proxy, true);
		}

		// "Category.Name"
		public PlugInExtension this[string fullName] { get { return (PlugInExtension)Get(fullName); } }
	}
}
