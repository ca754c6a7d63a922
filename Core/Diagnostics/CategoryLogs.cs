/*
 * Three static log classes, one per namespace and all named Log, each forward to a single
 * LogObject created with its category name and a background colour. Callers choose the category by
 * the namespace they use. The Wizards log forwards more of the LogObject methods than the other
 * two.
 */
using System;
using System.Drawing;

namespace DevExpress.CodeRush.Diagnostics.Menus
{
	public sealed class Log
	{
		/// <summary>
		/// Created once per class by the static initialiser, before the first send.
		/// </summary>
		private static LogObject _LogObject = new LogObject("Menus", Color.FromArgb(225, 240, 255));

		/// <summary>
		/// The private constructor prevents instances, so the class is used only through its static
		/// members.
		/// </summary>
		private Log()
		{
		}

		public static void SendException(string message, Exception value)
		{
			_LogObject.SendException(message, value);
		}
	}
}

namespace DevExpress.CodeRush.Diagnostics.UserInterface
{
	public sealed class Log
	{
		private static LogObject _LogObject = new LogObject("User Interface", Color.FromArgb(255, 245, 225));

		private Log()
		{
		}

		public static void SendException(string message, Exception value)
		{
			_LogObject.SendException(message, value);
		}
	}
}

namespace DevExpress.CodeRush.Diagnostics.Wizards
{
	public sealed class Log
	{
		private static LogObject _LogObject = new LogObject("Wizards", Color.FromArgb(235, 255, 235));

		private Log()
		{
		}

		public static void SendException(string message, Exception value) { _LogObject.SendException(message, value); }
		public static void SendException(Exception value) { _LogObject.SendException(value); }
		public static void SendWarning(string message, params object[] args) { _LogObject.SendWarning(message, args); }
		public static void SendString(string message, string value) { _LogObject.SendString(message, value); }
		public static void SendAssigned(string message, object value) { _LogObject.SendAssigned(message, value); }
		public static void SendBool(string message, bool value) { _LogObject.SendBool(message, value); }
	}
}
