using System;
using System.Drawing;

namespace DevExpress.CodeRush.Diagnostics.Menus
{
	public sealed class Log
	{
		private static LogObject _LogObject = new LogObject("Menus", Color.FromArgb(225, 240, 255));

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
