/*
 * Static front end to one shared LogObject named "ZenmeRix Loader". Each public method passes its
 * arguments unchanged to the LogObject method of the same name, and GetExecutingPlugIn also
 * returns that method's result. The LogObject is created lazily by the first call, so merely
 * loading the class creates nothing. Overloads that take an ImageType pass it through as the first
 * argument.
 */
namespace DevExpress.ZenmeRix.Diagnostics.Loader
{
	using DevExpress.CodeRush.Diagnostics;
	using System;
	using System.Drawing;

	/// <summary>
	/// Sealed and given a private constructor, so it cannot be subclassed or instantiated; all
	/// access goes through the static members.
	/// </summary>
	public sealed class Log
	{
		/// <summary>
		/// Null until the LogObject property first runs; afterwards the same instance serves every
		/// call.
		/// </summary>
		private static LogObject _LogObject;

		private Log()
		{
		}

		private static LogObject LogObject
		{
			get
			{
				if (_LogObject == null)
				{
					// The color argument is an opaque light gray, with red, green and blue each
					// 225.
					_LogObject = new LogObject("ZenmeRix Loader", Color.FromArgb(225, 225, 225));
				}

				return _LogObject;
			}
		}

		/// <summary>
		/// Send overloads are chosen by the argument's compile-time type; a value with no matching
		/// overload goes to Send(string, object).
		/// </summary>
		public static void Send(string message)
		{
			LogObject.Send(message);
		}

		public static void Send(string message, bool value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, byte value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, short value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, int value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, long value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, Point value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, Rectangle value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, Size value)
		{
			LogObject.Send(message, value);
		}

		/// <summary>
		/// A bare null as the second argument is ambiguous between the string and string[]
		/// overloads and does not compile; cast it to pick one.
		/// </summary>
		public static void Send(string message, string value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, string[] value)
		{
			LogObject.Send(message, value);
		}

		public static void Send(string message, object value)
		{
			LogObject.Send(message, value);
		}

		/// <summary>
		/// Forwards both the message and the data object without inspecting either.
		/// </summary>
		public static void SendMsgData(string message, object data)
		{
			LogObject.SendMsgData(message, data);
		}

		public static void SendMsgData(ImageType image, string message, object data)
		{
			LogObject.SendMsgData(image, message, data);
		}

		/// <summary>
		/// SendMsg("text") binds to this single-string overload rather than the params one, because
		/// C# prefers a method applicable in its normal form over the expanded params form.
		/// </summary>
		public static void SendMsg(string message)
		{
			LogObject.SendMsg(message);
		}

		public static void SendMsg(ImageType image, string message)
		{
			LogObject.SendMsg(image, message);
		}

		/// <summary>
		/// When arguments are supplied, the call binds here, and the format and arguments are
		/// handed on as given.
		/// </summary>
		public static void SendMsg(string format, params object[] args)
		{
			LogObject.SendMsg(format, args);
		}

		public static void SendMsg(ImageType image, string format, params object[] args)
		{
			LogObject.SendMsg(image, format, args);
		}

		public static void SendEnum(string message, object value)
		{
			LogObject.SendEnum(message, value);
		}

		/// <summary>
		/// SendError and SendWarning each pair a plain message overload with a params form,
		/// following the same binding rule as SendMsg.
		/// </summary>
		public static void SendError(string message)
		{
			LogObject.SendError(message);
		}

		public static void SendError(string message, params object[] args)
		{
			LogObject.SendError(message, args);
		}

		public static void SendWarning(string message)
		{
			LogObject.SendWarning(message);
		}

		public static void SendWarning(string message, params object[] args)
		{
			LogObject.SendWarning(message, args);
		}

		/// <summary>
		/// SendAssigned takes any object; its two overloads differ only by the leading image.
		/// </summary>
		public static void SendAssigned(string message, object value)
		{
			LogObject.SendAssigned(message, value);
		}

		public static void SendAssigned(ImageType image, string message, object value)
		{
			LogObject.SendAssigned(image, message, value);
		}

		/// <summary>
		/// Each typed method from SendBool through SendLong names its value type, so a narrower
		/// argument converts implicitly without needing a cast.
		/// </summary>
		public static void SendBool(string message, bool value)
		{
			LogObject.SendBool(message, value);
		}

		public static void SendBool(ImageType image, string message, bool value)
		{
			LogObject.SendBool(image, message, value);
		}

		public static void SendByte(string message, byte value)
		{
			LogObject.SendByte(message, value);
		}

		public static void SendByte(ImageType image, string message, byte value)
		{
			LogObject.SendByte(image, message, value);
		}

		public static void SendShort(string message, short value)
		{
			LogObject.SendShort(message, value);
		}

		public static void SendShort(ImageType image, string message, short value)
		{
			LogObject.SendShort(image, message, value);
		}

		public static void SendInt(string message, int value)
		{
			LogObject.SendInt(message, value);
		}

		public static void SendInt(ImageType image, string message, int value)
		{
			LogObject.SendInt(image, message, value);
		}

		public static void SendLong(string message, long value)
		{
			LogObject.SendLong(message, value);
		}

		public static void SendLong(ImageType image, string message, long value)
		{
			LogObject.SendLong(image, message, value);
		}

		/// <summary>
		/// SendNumAsHex has one overload per integer width (byte, short, int and long), each with
		/// and without an image. An untyped literal such as 255 binds to the int overload.
		/// </summary>
		public static void SendNumAsHex(string message, byte value)
		{
			LogObject.SendNumAsHex(message, value);
		}

		public static void SendNumAsHex(ImageType image, string message, byte value)
		{
			LogObject.SendNumAsHex(image, message, value);
		}

		public static void SendNumAsHex(string message, short value)
		{
			LogObject.SendNumAsHex(message, value);
		}

		public static void SendNumAsHex(ImageType image, string message, short value)
		{
			LogObject.SendNumAsHex(image, message, value);
		}

		public static void SendNumAsHex(string message, int value)
		{
			LogObject.SendNumAsHex(message, value);
		}

		public static void SendNumAsHex(ImageType image, string message, int value)
		{
			LogObject.SendNumAsHex(image, message, value);
		}

		public static void SendNumAsHex(string message, long value)
		{
			LogObject.SendNumAsHex(message, value);
		}

		public static void SendNumAsHex(ImageType image, string message, long value)
		{
			LogObject.SendNumAsHex(image, message, value);
		}

		public static void SendPoint(string message, Point value)
		{
			LogObject.SendPoint(message, value);
		}

		public static void SendPoint(ImageType image, string message, Point value)
		{
			LogObject.SendPoint(image, message, value);
		}

		public static void SendRectangle(string message, Rectangle value)
		{
			LogObject.SendRectangle(message, value);
		}

		public static void SendRectangle(ImageType image, string message, Rectangle value)
		{
			LogObject.SendRectangle(image, message, value);
		}

		public static void SendSize(string message, Size value)
		{
			LogObject.SendSize(message, value);
		}

		public static void SendSize(ImageType image, string message, Size value)
		{
			LogObject.SendSize(image, message, value);
		}

		public static void SendString(string message, string value)
		{
			LogObject.SendString(message, value);
		}

		public static void SendString(ImageType image, string message, string value)
		{
			LogObject.SendString(image, message, value);
		}

		public static void SendStrings(string message, string[] value)
		{
			LogObject.SendStrings(message, value);
		}

		public static void SendStrings(ImageType image, string message, string[] value)
		{
			LogObject.SendStrings(image, message, value);
		}

		/// <summary>
		/// The exception is accepted either alone or after a leading message.
		/// </summary>
		public static void SendException(Exception value)
		{
			LogObject.SendException(value);
		}

		public static void SendException(string message, Exception value)
		{
			LogObject.SendException(message, value);
		}

		public static void SendObject(object value)
		{
			LogObject.SendObject(value);
		}

		public static void SendObject(string message, object value)
		{
			LogObject.SendObject(message, value);
		}

		/// <summary>
		/// SendStackTrace mirrors the SendMsg overload set, so the same binding rules apply.
		/// </summary>
		public static void SendStackTrace(string message)
		{
			LogObject.SendStackTrace(message);
		}

		public static void SendStackTrace(ImageType image, string message)
		{
			LogObject.SendStackTrace(image, message);
		}

		public static void SendStackTrace(string format, params object[] args)
		{
			LogObject.SendStackTrace(format, args);
		}

		public static void SendStackTrace(ImageType image, string format, params object[] args)
		{
			LogObject.SendStackTrace(image, format, args);
		}

		/// <summary>
		/// The four SendWin32Error overloads combine an optional error code with an optional
		/// includeStack flag; the parameterless one supplies neither.
		/// </summary>
		public static void SendWin32Error()
		{
			LogObject.SendWin32Error();
		}

		public static void SendWin32Error(bool includeStack)
		{
			LogObject.SendWin32Error(includeStack);
		}

		public static void SendWin32Error(int code)
		{
			LogObject.SendWin32Error(code);
		}

		public static void SendWin32Error(int code, bool includeStack)
		{
			LogObject.SendWin32Error(code, includeStack);
		}

		/// <summary>
		/// The parameter values are passed on as a single object array.
		/// </summary>
		public static void SendMethod()
		{
			LogObject.SendMethod();
		}

		public static void SendMethod(params object[] parameterValues)
		{
			LogObject.SendMethod(parameterValues);
		}

		/// <summary>
		/// IncreaseLevel and DecreaseLevel forward to the one shared instance, so all callers act
		/// on the same LogObject.
		/// </summary>
		public static void IncreaseLevel()
		{
			LogObject.IncreaseLevel();
		}

		public static void IncreaseLevel(string message)
		{
			LogObject.IncreaseLevel(message);
		}

		public static void IncreaseLevel(ImageType image, string message)
		{
			LogObject.IncreaseLevel(image, message);
		}

		public static void IncreaseLevel(string format, params object[] args)
		{
			LogObject.IncreaseLevel(format, args);
		}

		public static void IncreaseLevel(ImageType image, string format, params object[] args)
		{
			LogObject.IncreaseLevel(image, format, args);
		}

		public static void DecreaseLevel()
		{
			LogObject.DecreaseLevel();
		}

		/// <summary>
		/// Enter and Exit offer the same five shapes: no arguments, a message, an image with a
		/// message, a format with arguments, and an image with a format and arguments.
		/// </summary>
		public static void Enter()
		{
			LogObject.Enter();
		}

		public static void Enter(string message)
		{
			LogObject.Enter(message);
		}

		public static void Enter(ImageType image, string message)
		{
			LogObject.Enter(image, message);
		}

		public static void Enter(string format, params object[] args)
		{
			LogObject.Enter(format, args);
		}

		public static void Enter(ImageType image, string format, params object[] args)
		{
			LogObject.Enter(image, format, args);
		}

		public static void Exit()
		{
			LogObject.Exit();
		}

		public static void Exit(string message)
		{
			LogObject.Exit(message);
		}

		public static void Exit(ImageType image, string message)
		{
			LogObject.Exit(image, message);
		}

		public static void Exit(string format, params object[] args)
		{
			LogObject.Exit(format, args);
		}

		public static void Exit(ImageType image, string format, params object[] args)
		{
			LogObject.Exit(image, format, args);
		}

		/// <summary>
		/// The caller evaluates the condition and passes the result as a value; this method adds no
		/// check of its own.
		/// </summary>
		public static void Assert(bool condition, string message)
		{
			LogObject.Assert(condition, message);
		}

		/// <summary>
		/// BeginUpdate and EndUpdate are separate calls on the shared instance; nothing here pairs
		/// them.
		/// </summary>
		public static void BeginUpdate()
		{
			LogObject.BeginUpdate();
		}

		public static void EndUpdate()
		{
			LogObject.EndUpdate();
		}

		/// <summary>
		/// Returns whatever string LogObject.GetExecutingPlugIn returns.
		/// </summary>
		public static string GetExecutingPlugIn()
		{
			return LogObject.GetExecutingPlugIn();
		}
	}
}
