using System;
using System.Windows.Forms;

namespace DXCore.Tests
{
	// Answers the modal dialog that the next step opens, as a user would: when a form with the title
	// shows, the answer acts on it.
	public static class Dialogs
	{
		/// <summary>
		/// Call this before the step that opens the dialog, because that step blocks until the
		/// dialog closes. The dialog's own message loop keeps this timer ticking.
		/// </summary>
		public static void Answer(string title, Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.Text == title && form.Visible)
					{
						// Stopped before the answer runs, since pressing a button can pump
						// messages and tick again, which would answer twice.
						timer.Stop();
						answer(form);
						return;
					}
			};
			timer.Start();
		}

		/// <summary>
		/// Searches depth-first, checking each control before its children, and gives the first
		/// match or null.
		/// </summary>
		public static T Find<T>(Control parent, Predicate<T> match) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				T found = control as T;
				if (found != null && match(found))
					return found;
				found = Find(control, match);
				if (found != null)
					return found;
			}
			return null;
		}

		public static void Click(Form form, string text)
		{
			// The text includes any mnemonic ampersand. This throws NullReferenceException when no
			// button has that text.
			Find<Button>(form, delegate(Button button) { return button.Text == text; }).PerformClick();
		}
	}
}
