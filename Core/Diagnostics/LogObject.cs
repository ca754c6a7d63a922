/*
 * Writes messages of one category into the shared MasterLog.Items list, each as a LogItem holding
 * the category, the text, optional data lines and an image index. The sending overloads end in the
 * private Add, which links the new item to the top of this instance's parent stack. Nesting is
 * therefore tracked separately for each LogObject, while all items land in one list. Typed values
 * are rendered as "name = value" and hex values are padded to their type's width. Exceptions,
 * objects and stack traces become data lines.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Diagnostics
{
	// A category's log: every message goes to MasterLog.Items. Enter/IncreaseLevel nest the following
	// messages under the last one until Exit/DecreaseLevel. Images are the index of the category log's ImageType.
	public class LogObject
	{
		/// <summary>
		/// Image indexes for the overloads that take no Enum. Overloads that take an Enum pass that
		/// value's integer instead, so any index the category's ImageType defines can be used.
		/// </summary>
		private const int IMG_Info = 0, IMG_Warning = 2, IMG_Error = 3;

		private string _Category;
		private Color _Color;
		/// <summary>
		/// The top of the stack is the parent of new items. An entry can be null, pushed by
		/// IncreaseLevel() on an empty log, and then the following items get no parent until the
		/// matching DecreaseLevel.
		/// </summary>
		private Stack _Parents = new Stack();

		public LogObject(string category, Color color)
		{
			_Category = category;
			_Color = color;
			// The new log registers itself with LogObjectManager as part of construction.
			LogObjectManager.Add(this);
		}

		public string Category { get { return _Category; } }
		public Color Color { get { return _Color; } }

		#region Private
		private static string Format(string format, object[] args)
		{
			// With no args the text is returned as it is, so braces in a plain message are not
			// read as placeholders: Format("{x}", null) gives "{x}" instead of throwing
			// FormatException.
			return args == null || args.Length == 0 ? format : String.Format(format, args);
		}
		private static string[] Lines(string text)
		{
			// Drops carriage returns and splits on line feeds, so "a\r\nb\n" gives "a", "b" and a
			// trailing empty line.
			return text.Replace("\r", "").Split('\n');
		}
		/// <summary>
		/// The parent is read at the moment of adding, so an item keeps the level it was logged at.
		/// The item is returned so IncreaseLevel can push it as the new parent.
		/// </summary>
		private LogItem Add(int image, string message, string[] data)
		{
			LogItem item = new LogItem(_Category, message, data, image);
			if (_Parents.Count > 0)
				item.Parent = (LogItem)_Parents.Peek();
			MasterLog.Items.Add(item);
			return item;
		}
		private LogItem Add(Enum image, string message, string[] data)
		{
			// An Enum image becomes its underlying integer, so a member whose value is 2 picks
			// image 2.
			return Add(Convert.ToInt32(image), message, data);
		}
		private void Value(int image, string message, object value)
		{
			// Send("Count", 5) logs "Count = 5"; a null value prints as nothing, giving "Count =
			// ".
			Add(image, String.Format("{0} = {1}", message, value), null);
		}
		private void Value(Enum image, string message, object value)
		{
			Value(Convert.ToInt32(image), message, value);
		}
		#endregion

		#region Send
		public void Send(string message) { Add(IMG_Info, message, null); }
		public void Send(string message, bool value) { Value(IMG_Info, message, value); }
		public void Send(string message, byte value) { Value(IMG_Info, message, value); }
		public void Send(string message, short value) { Value(IMG_Info, message, value); }
		public void Send(string message, int value) { Value(IMG_Info, message, value); }
		public void Send(string message, long value) { Value(IMG_Info, message, value); }
		public void Send(string message, Point value) { Value(IMG_Info, message, value); }
		public void Send(string message, Rectangle value) { Value(IMG_Info, message, value); }
		public void Send(string message, Size value) { Value(IMG_Info, message, value); }
		public void Send(string message, string value) { Value(IMG_Info, message, value); }
		/// <summary>
		/// A string array becomes data lines under the message rather than being formatted into its
		/// text.
		/// </summary>
		public void Send(string message, string[] value) { Add(IMG_Info, message, value); }
		public void Send(string message, object value) { Value(IMG_Info, message, value); }

		/// <summary>
		/// The data is turned into text and split into lines. Null data becomes one empty line,
		/// because Convert.ToString gives an empty string for it.
		/// </summary>
		public void SendMsgData(string message, object data) { Add(IMG_Info, message, Lines(Convert.ToString(data))); }
		public void SendMsgData(Enum image, string message, object data) { Add(image, message, Lines(Convert.ToString(data))); }
		public void SendMsg(string message) { Add(IMG_Info, message, null); }
		public void SendMsg(Enum image, string message) { Add(image, message, null); }
		public void SendMsg(string format, params object[] args) { Add(IMG_Info, Format(format, args), null); }
		public void SendMsg(Enum image, string format, params object[] args) { Add(image, Format(format, args), null); }
		public void SendEnum(string message, object value) { Value(IMG_Info, message, value); }
		public void SendError(string message) { Add(IMG_Error, message, null); }
		public void SendError(string message, params object[] args) { Add(IMG_Error, Format(message, args), null); }
		public void SendWarning(string message) { Add(IMG_Warning, message, null); }
		public void SendWarning(string message, params object[] args) { Add(IMG_Warning, Format(message, args), null); }
		/// <summary>
		/// Logs only whether the value is non-null, for example "Form = True".
		/// </summary>
		public void SendAssigned(string message, object value) { Value(IMG_Info, message, value != null); }
		public void SendAssigned(Enum image, string message, object value) { Value(image, message, value != null); }

		public void SendBool(string message, bool value) { Value(IMG_Info, message, value); }
		public void SendBool(Enum image, string message, bool value) { Value(image, message, value); }
		public void SendByte(string message, byte value) { Value(IMG_Info, message, value); }
		public void SendByte(Enum image, string message, byte value) { Value(image, message, value); }
		public void SendShort(string message, short value) { Value(IMG_Info, message, value); }
		public void SendShort(Enum image, string message, short value) { Value(image, message, value); }
		public void SendInt(string message, int value) { Value(IMG_Info, message, value); }
		public void SendInt(Enum image, string message, int value) { Value(image, message, value); }
		public void SendLong(string message, long value) { Value(IMG_Info, message, value); }
		public void SendLong(Enum image, string message, long value) { Value(image, message, value); }
		/// <summary>
		/// Hex text is zero-padded to the type's width: byte 10 gives "0x0A", short -1 gives
		/// "0xFFFF" and int -1 gives "0xFFFFFFFF".
		/// </summary>
		public void SendNumAsHex(string message, byte value) { Value(IMG_Info, message, "0x" + value.ToString("X2")); }
		public void SendNumAsHex(Enum image, string message, byte value) { Value(image, message, "0x" + value.ToString("X2")); }
		public void SendNumAsHex(string message, short value) { Value(IMG_Info, message, "0x" + value.ToString("X4")); }
		public void SendNumAsHex(Enum image, string message, short value) { Value(image, message, "0x" + value.ToString("X4")); }
		public void SendNumAsHex(string message, int value) { Value(IMG_Info, message, "0x" + value.ToString("X8")); }
		public void SendNumAsHex(Enum image, string message, int value) { Value(image, message, "0x" + value.ToString("X8")); }
		public void SendNumAsHex(string message, long value) { Value(IMG_Info, message, "0x" + value.ToString("X16")); }
		public void SendNumAsHex(Enum image, string message, long value) { Value(image, message, "0x" + value.ToString("X16")); }
		public void SendPoint(string message, Point value) { Value(IMG_Info, message, value); }
		public void SendPoint(Enum image, string message, Point value) { Value(image, message, value); }
		public void SendRectangle(string message, Rectangle value) { Value(IMG_Info, message, value); }
		public void SendRectangle(Enum image, string message, Rectangle value) { Value(image, message, value); }
		public void SendSize(string message, Size value) { Value(IMG_Info, message, value); }
		public void SendSize(Enum image, string message, Size value) { Value(image, message, value); }
		public void SendString(string message, string value) { Value(IMG_Info, message, value); }
		public void SendString(Enum image, string message, string value) { Value(image, message, value); }
		public void SendStrings(string message, string[] value) { Add(IMG_Info, message, value); }
		public void SendStrings(Enum image, string message, string[] value) { Add(image, message, value); }

		public void SendException(Exception value) { SendException(value.Message, value); }
		/// <summary>
		/// The exception's full ToString, including inner exceptions and the stack, becomes the
		/// data lines.
		/// </summary>
		public void SendException(string message, Exception value) { Add(IMG_Error, message, Lines(value.ToString())); }
		public void SendObject(object value) { SendObject(Convert.ToString(value), value); }
		/// <summary>
		/// Adds one data line per TypeDescriptor property, as "Name = value". A null object gives a
		/// message with no data lines. SendObject(object) uses the object's own text as the
		/// message.
		/// </summary>
		public void SendObject(string message, object value)
		{
			ArrayList data = new ArrayList();
			if (value != null)
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value))
					data.Add(String.Format("{0} = {1}", property.Name, property.GetValue(value)));
			Add(IMG_Info, message, (string[])data.ToArray(typeof(string)));
		}
		/// <summary>
		/// StackTrace(1, false) leaves out this method's own frame, and gathers no file or line
		/// details.
		/// </summary>
		public void SendStackTrace(string message) { Add(IMG_Info, message, Lines(new StackTrace(1, false).ToString())); }
		public void SendStackTrace(Enum image, string message) { Add(image, message, Lines(new StackTrace(1, false).ToString())); }
		public void SendStackTrace(string format, params object[] args) { SendStackTrace(Format(format, args)); }
		public void SendStackTrace(Enum image, string format, params object[] args) { SendStackTrace(image, Format(format, args)); }
		/// <summary>
		/// GetLastWin32Error is read first, before any other call can overwrite the last P/Invoke
		/// error.
		/// </summary>
		public void SendWin32Error() { SendWin32Error(Marshal.GetLastWin32Error(), false); }
		public void SendWin32Error(bool includeStack) { SendWin32Error(Marshal.GetLastWin32Error(), includeStack); }
		public void SendWin32Error(int code) { SendWin32Error(code, false); }
		public void SendWin32Error(int code, bool includeStack)
		{
			// The system's text for the code comes from Win32Exception, giving "Win32 error
			// <code>: <text>".
			string message = String.Format("Win32 error {0}: {1}", code, new Win32Exception(code).Message);
			Add(IMG_Error, message, includeStack ? Lines(new StackTrace(1, false).ToString()) : null);
		}
		public void SendMethod() { SendMethod(new object[0]); }
		public void SendMethod(params object[] parameterValues)
		{
			// The caller: the first frame past this method's overloads and the category logs' SendMethod.
			MethodBase method = new StackFrame(1, false).GetMethod();
			for (int frame = 2; method.Name == "SendMethod"; frame++)
				method = new StackFrame(frame, false).GetMethod();
			string[] values = new string[parameterValues.Length];
			for (int i = 0; i < values.Length; i++)
				values[i] = Convert.ToString(parameterValues[i]);
			// Parameter values go through Convert.ToString, so null shows as empty.
			// SendMethod("a.txt", true) called inside Form1.Save logs "Form1.Save(a.txt, True)".
			Add(IMG_Info, String.Format("{0}.{1}({2})", method.DeclaringType.Name, method.Name, String.Join(", ", values)), null);
		}
		#endregion

		#region Levels
		public void IncreaseLevel()
		{
			// Makes the last item in MasterLog.Items the parent. That list is shared, so the item
			// may come from another category's log. On an empty list null is pushed, and it still
			// needs a matching DecreaseLevel.
			_Parents.Push(MasterLog.Items.Count > 0 ? MasterLog.Items[MasterLog.Items.Count - 1] : null);
		}
		public void IncreaseLevel(string message) { _Parents.Push(Add(IMG_Info, message, null)); }
		public void IncreaseLevel(Enum image, string message) { _Parents.Push(Add(image, message, null)); }
		public void IncreaseLevel(string format, params object[] args) { IncreaseLevel(Format(format, args)); }
		public void IncreaseLevel(Enum image, string format, params object[] args) { IncreaseLevel(image, Format(format, args)); }
		public void DecreaseLevel()
		{
			// An extra Exit or DecreaseLevel on an empty stack does nothing.
			if (_Parents.Count > 0)
				_Parents.Pop();
		}
		public void Enter() { IncreaseLevel(); }
		public void Enter(string message) { IncreaseLevel(message); }
		public void Enter(Enum image, string message) { IncreaseLevel(image, message); }
		public void Enter(string format, params object[] args) { IncreaseLevel(format, args); }
		public void Enter(Enum image, string format, params object[] args) { IncreaseLevel(image, format, args); }
		public void Exit() { DecreaseLevel(); }
		/// <summary>
		/// The closing message is added before the pop, so it sits inside the level it closes, as
		/// that level's last child.
		/// </summary>
		public void Exit(string message) { Add(IMG_Info, message, null); DecreaseLevel(); }
		public void Exit(Enum image, string message) { Add(image, message, null); DecreaseLevel(); }
		public void Exit(string format, params object[] args) { Exit(Format(format, args)); }
		public void Exit(Enum image, string format, params object[] args) { Exit(image, Format(format, args)); }
		#endregion

		public void Assert(bool condition, string message)
		{
			// A failed assertion is only logged as an error, together with the caller's stack;
			// nothing is thrown.
			if (!condition)
				Add(IMG_Error, "Assertion failed: " + message, Lines(new StackTrace(1, false).ToString()));
		}
		public void BeginUpdate()
		{
			// Turns off the change notifications of MasterLog.Items during bulk logging. Calls do
			// not nest, so a single EndUpdate turns them back on.
			MasterLog.Items.RaiseListChangedEvents = false;
		}
		public void EndUpdate()
		{
			MasterLog.Items.RaiseListChangedEvents = true;
			// ResetBindings raises one reset notification, so bound views refresh once for all the
			// items added in the meantime.
			MasterLog.Items.ResetBindings();
		}
		// The plug-in assembly whose code is running: the first caller outside the framework.
		public string GetExecutingPlugIn()
		{
			// Walks the frames from this method outward and skips those in this assembly or in
			// assemblies whose names start with DevExpress.ZenmeRix. It returns the name of the
			// first other assembly, or an empty string when there is none.
			foreach (StackFrame frame in new StackTrace(false).GetFrames())
			{
				Assembly assembly = frame.GetMethod().DeclaringType.Assembly;
				if (assembly != typeof(LogObject).Assembly && !assembly.GetName().Name.StartsWith("DevExpress.ZenmeRix"))
					return assembly.GetName().Name;
			}
			return String.Empty;
		}
	}
}
