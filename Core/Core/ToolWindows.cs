using System;
using System.Drawing;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Drawing;

namespace DevExpress.CodeRush.Core
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TitleAttribute : Attribute
	{
		private string _Title;

		public TitleAttribute(string title)
		{
			_Title = title;
		}

		public string Title { get { return _Title; } }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class SubMenuAttribute : Attribute
	{
		private string _SubMenu;

		public SubMenuAttribute(string subMenu)
		{
			_SubMenu = subMenu;
		}

		public string SubMenu { get { return _SubMenu; } }
	}

	public interface IToolWindowPlugIn : IPlugIn
	{
	}

	// A tool window as registered: its Guid, glyph (a blank one where the class gives none), title and
	// sub menu, and its class unless it is a proxy.
	public class ToolWindow
	{
		private Guid _Guid;
		private TransparentBitmap _Image;
		private string _Title;
		private string _SubMenu;
		private Type _WindowType;

		public ToolWindow(Guid guid, TransparentBitmap image, string subMenu, string title)
		{
			_Guid = guid;
			_Image = image;
			_SubMenu = subMenu;
			_Title = title;
		}
		public ToolWindow(Type windowType)
			: this(windowType.GUID, new TransparentBitmap(), String.Empty, windowType.Name)
		{
			_WindowType = windowType;
			_Image.Bitmap = new Bitmap(16, 16);
			TitleAttribute title = (TitleAttribute)Attribute.GetCustomAttribute(windowType, typeof(TitleAttribute));
			if (title != null)
				_Title = title.Title;
			SubMenuAttribute subMenu = (SubMenuAttribute)Attribute.GetCustomAttribute(windowType, typeof(SubMenuAttribute));
			if (subMenu != null)
				_SubMenu = subMenu.SubMenu;
		}

		public Guid Guid { get { return _Guid; } }
		public TransparentBitmap Image { get { return _Image; } }
		public string Title { get { return _Title; } }
		public string SubMenu { get { return _SubMenu; } }
		public Type WindowType { get { return _WindowType; } }
	}

	public class CodeRushToolWindows : DemandableRegistry
	{
		internal CodeRushToolWindows() : base(DemandType.ToolWindow)
		{
		}

		public void Register(Type windowType)
		{
			ToolWindow window = new ToolWindow(windowType);
			Add(window.Guid.ToString("B"), window, false);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterToolWindow(window);
		}
		public void Register(Guid guid, TransparentBitmap image, string subMenu, string title)
		{
			Add(guid.ToString("B"), new ToolWindow(guid, image, subMenu, title), true);
		}

		public ToolWindow this[Guid guid] { get { return (ToolWindow)Get(guid.ToString("B")); } }
	}
}
