/*
 * Describes, registers and shows tool windows. A window class is registered under its type GUID in
 * "B" format, with its title and sub menu taken from TitleAttribute and SubMenuAttribute. A proxy
 * entry is registered from given values instead. Show keeps one Form per window type in _Frames:
 * the first call builds the plug-in control and its frame, later calls only activate the open
 * frame, and closing the frame removes its entry, raises WindowHide and disposes the control.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Drawing;
using DevExpress.CodeRush.PlugInCore;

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
			// A blank 16×16 bitmap is created, so a class-registered window always has a bitmap to
			// draw.
			_Image.Bitmap = new Bitmap(16, 16);
			// GetCustomAttribute returns null when the class lacks the attribute, and then the
			// default stays.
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
			// The "B" format puts the GUID in braces, and the indexer below builds its key the
			// same way, so lookups match registrations.
			Add(window.Guid.ToString("B"), window, false);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterToolWindow(window);
		}
		public void Register(Guid guid, TransparentBitmap image, string subMenu, string title)
		{
			Add(guid.ToString("B"), new ToolWindow(guid, image, subMenu, title), true);
		}

		public ToolWindow this[Guid guid] { get { return (ToolWindow)Get(guid.ToString("B")); } }

		/// <summary>
		/// Maps each window Type to its open Form; there is no entry when the window is closed.
		/// </summary>
		private Hashtable _Frames = new Hashtable();

		// Shows the tool window in its frame, creating it if it is not open; the window's title is the frame's.
		public ToolWindowPlugIn Show(Type windowType)
		{
			Form frame = (Form)_Frames[windowType];
			if (frame == null)
			{
				// If the type was never registered, the window's description is built from the
				// class itself.
				ToolWindow window = this[windowType.GUID] ?? new ToolWindow(windowType);
				ToolWindowPlugIn plugIn = (ToolWindowPlugIn)Activator.CreateInstance(windowType);
				frame = new Form();
				frame.Text = window.Title;
				// The control's designed Size is read before it is docked, so the frame's client
				// area takes that size.
				frame.ClientSize = plugIn.Size;
				frame.ShowInTaskbar = false;
				plugIn.Dock = DockStyle.Fill;
				frame.Controls.Add(plugIn);
				// The handler captures windowType and plugIn. It drops the frame from _Frames, so
				// the next Show builds a fresh window, and then disposes the control.
				frame.FormClosed += delegate
				{
					_Frames.Remove(windowType);
					plugIn.RaiseWindowHide();
					plugIn.Dispose();
				};
				_Frames[windowType] = frame;
				frame.Show(CodeRush.IDE);
				plugIn.RaiseWindowShow();
			}
			frame.Activate();
			// Controls[0] is the plug-in control added above, the frame's only control.
			return (ToolWindowPlugIn)frame.Controls[0];
		}
	}
}
