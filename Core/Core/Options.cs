/*
 * Options pages and the registry that holds them. OptionsPageType describes a page class: it reads
 * the category and page name from the class's public static GetCategory and GetPageName, and the
 * level from UserLevelAttribute. CodeRushOptions stores these by "Category\Page name", records
 * each new category in the user's "Options Services.ini", and tells the loader about real pages,
 * while proxies wait for a demand. GetStorage creates a fresh DecoupledStorage on each call.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.CodeRush.Common;

namespace DevExpress.CodeRush.Core
{
	public enum UserLevel
	{
		Novice,
		Advanced,
		Expert
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class UserLevelAttribute : Attribute
	{
		private UserLevel _Level;

		public UserLevelAttribute(UserLevel level)
		{
			_Level = level;
		}

		public UserLevel Level { get { return _Level; } }
	}

	public class OptionsPageEventArgs : EventArgs
	{
		private OptionsPage _Page;

		public OptionsPageEventArgs(OptionsPage page)
		{
			_Page = page;
		}

		public OptionsPage Page { get { return _Page; } }
	}

	public class OptionsPageStorageEventArgs : OptionsPageEventArgs
	{
		private DecoupledStorage _Storage;

		public OptionsPageStorageEventArgs(OptionsPage page, DecoupledStorage storage) : base(page)
		{
			_Storage = storage;
		}

		public DecoupledStorage Storage { get { return _Storage; } }
	}

	public delegate void PreparePageEventHandler(object sender, OptionsPageStorageEventArgs ea);
	public delegate void CommitChangesEventHandler(object sender, OptionsPageStorageEventArgs ea);
	public delegate void RestoreDefaultsEventHandler(object sender, OptionsPageEventArgs ea);

	public class OptionsChangedEventArgs : EventArgs
	{
		private OptionsPageType _PageType;

		public OptionsChangedEventArgs(OptionsPageType pageType)
		{
			_PageType = pageType;
		}

		// The page whose options were committed.
		public OptionsPageType PageType { get { return _PageType; } }
	}

	public delegate void OptionsChangedEventHandler(OptionsChangedEventArgs ea);

	// A page of DXCore's options dialog. A page class also holds the static GetCategory and GetPageName.
	// The dialog raises PreparePage with the page's storage, CommitChanges into it on OK, and RestoreDefaults.
	public class OptionsPage : UserControl, ISupportInitialize
	{
		public event PreparePageEventHandler PreparePage;
		public event CommitChangesEventHandler CommitChanges;
		public event RestoreDefaultsEventHandler RestoreDefaults;

		public virtual string Category { get { return String.Empty; } }
		public virtual string PageName { get { return String.Empty; } }

		internal void RaisePreparePage(DecoupledStorage storage)
		{
			if (PreparePage != null)
				PreparePage(this, new OptionsPageStorageEventArgs(this, storage));
		}
		internal void RaiseCommitChanges(DecoupledStorage storage)
		{
			if (CommitChanges != null)
				CommitChanges(this, new OptionsPageStorageEventArgs(this, storage));
		}
		internal void RaiseRestoreDefaults()
		{
			if (RestoreDefaults != null)
				RestoreDefaults(this, new OptionsPageEventArgs(this));
		}

		protected virtual void Initialize()
		{
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			// Outside the designer, Initialize runs once the page's component properties are set,
			// so a subclass can set itself up in its override.
			if (!DesignMode)
				Initialize();
		}
	}

	// An options page as registered: its category, page name and level, and its class unless it is a proxy.
	public class OptionsPageType
	{
		private string _Category;
		private string _PageName;
		private UserLevel _Level;
		private Type _PageType;

		public OptionsPageType(string category, string pageName, UserLevel level)
		{
			_Category = category;
			_PageName = pageName;
			_Level = level;
		}
		/// <summary>
		/// The page class must declare public static parameterless GetCategory and GetPageName
		/// methods that return strings; the names are matched ignoring case. If either is missing,
		/// GetMethod gives null and this constructor throws.
		/// </summary>
		public OptionsPageType(Type pageType)
			: this(CallStatic(pageType, "GetCategory"), CallStatic(pageType, "GetPageName"), GetLevel(pageType))
		{
			_PageType = pageType;
		}

		private static string CallStatic(Type type, string methodName)
		{
			return (string)type.GetMethod(methodName, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public).Invoke(null, null);
		}
		private static UserLevel GetLevel(Type type)
		{
			UserLevelAttribute attribute = (UserLevelAttribute)Attribute.GetCustomAttribute(type, typeof(UserLevelAttribute));
			// Classes without the attribute count as Novice.
			return attribute == null ? UserLevel.Novice : attribute.Level;
		}

		public string Category { get { return _Category; } }
		public string PageName { get { return _PageName; } }
		public UserLevel Level { get { return _Level; } }
		/// <summary>
		/// Category "Editor" and page "Selection" give "Editor\Selection", which is the key the
		/// registry and GetStorage(fullName) use.
		/// </summary>
		public string FullName { get { return _Category + "\\" + _PageName; } }
		public Type PageType { get { return _PageType; } }
	}

	public class CodeRushOptions : DemandableRegistry
	{
		internal CodeRushOptions() : base(DemandType.OptionsPage)
		{
		}

		// The categories of the registered pages are kept in "Options Services.ini", where the wizards read them.
		private void AddCategory(string category)
		{
			string fileName = Paths.GetSettingsWritePath("Options Services.ini");
			string installed = Paths.GetSettingsReadPath("Options Services.ini");
			// On first use, the installed file is copied to the user's settings folder, so its
			// categories are kept when the file is rewritten.
			if (!System.IO.File.Exists(fileName) && System.IO.File.Exists(installed))
			{
				System.IO.Directory.CreateDirectory(Paths.SettingsPreferredPath);
				System.IO.File.Copy(installed, fileName);
			}
			IniFile services = new IniFile(fileName);
			// Categories are stored as numbered keys under [Registered]. For example, with
			// Categories_Count=2 and neither Categories_0 nor Categories_1 matching, the category
			// is written as Categories_2 and the count becomes 3. A match returns before anything
			// is written.
			int count = Convert.ToInt32(services.GetValue("Registered", "Categories_Count") ?? "0");
			for (int i = 0; i < count; i++)
				if (services.GetValue("Registered", "Categories_" + i) == category)
					return;
			services.SetValue("Registered", "Categories_" + count, category);
			services.SetValue("Registered", "Categories_Count", Convert.ToString(count + 1));
			services.UpdateFile();
		}

		public void Register(Type pageType)
		{
			OptionsPageType page = new OptionsPageType(pageType);
			AddCategory(page.Category);
			// Adding the real page drops any proxy with its full name, and the page is then
			// reported to the loader. The proxy overload below reports nothing.
			Add(page.FullName, page, false);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterOptionsPage(page);
		}
		public void Register(string category, string pageName, UserLevel level)
		{
			OptionsPageType page = new OptionsPageType(category, pageName, level);
			AddCategory(category);
			Add(page.FullName, page, true);
		}

		// "Category\Page name"
		public OptionsPageType this[string fullName] { get { return (OptionsPageType)Get(fullName); } }

		public DecoupledStorage GetStorage(string category, string pageName)
		{
			return new DecoupledStorage(category, pageName);
		}
		// "Category\Page name"
		public DecoupledStorage GetStorage(string fullName)
		{
			int split = fullName.LastIndexOf('\\');
			// Splits at the last backslash, so "A\B\C" gives category "A\B" and page "C". With no
			// backslash, split is -1, so the category is empty and the page is the whole name.
			return new DecoupledStorage(fullName.Substring(0, split + 1).TrimEnd('\\'), fullName.Substring(split + 1));
		}
		public string[] Names
		{
			get
			{
				string[] result = new string[Items.Count];
				Items.Keys.CopyTo(result, 0);
				// Sorted so the options dialog lists pages alphabetically, proxies included.
				Array.Sort(result);
				return result;
			}
		}
		/// <summary>
		/// Returns a new instance on each call, so the paths are recomputed from the environment
		/// every time.
		/// </summary>
		public CodeRushPaths Paths { get { return ZenmeRixPaths.GetInstance(); } }
	}
}
