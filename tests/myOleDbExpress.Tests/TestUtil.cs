using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

[assembly: Apartment(ApartmentState.STA)]
[assembly: NonParallelizable]

namespace myOleDbExpress.Tests
{
	/// <summary>
	/// The main window reads its startup connection from FormSqlConnection.cfgFile; the tests point
	/// it at a file of their own, so a user's "connect at startup" choice never opens a window here.
	/// </summary>
	[SetUpFixture]
	public class TestRun
	{
		[OneTimeSetUp]
		public void PrivateSqlConnectionFile()
		{
			FormSqlConnection.cfgFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "myOleDbExpress-tests-" + Guid.NewGuid().ToString("N") + ".xml");
			// Mono's file dialog falls back to the desktop when its last folder (a deleted test folder) is
			// gone, and stops on a message box when that is missing too
			System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
		}
	}

	/// <summary>
	/// Drives the program's windows from a test: calls private handlers, reads private fields, and
	/// answers the modal dialogs and message boxes that a handler opens, in order.
	/// </summary>
	public static class TestUtil
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static object Call(object target, string method, params object[] args)
		{
			Type t = target as Type ?? target.GetType();
			MethodInfo m = null;
			for (; m == null && t != null; t = t.BaseType)
				m = t.GetMethods(All).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			try { return m.Invoke(target is Type ? null : target, args); }
			catch (TargetInvocationException ex) { throw ex.InnerException; }
		}

		/// <summary>Calls an event handler (object sender, EventArgs e) by name.</summary>
		public static void Click(object target, string handler)
		{
			Call(target, handler, target, EventArgs.Empty);
		}

		public static T Get<T>(object target, string field)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, All);
				if (f != null) return (T)f.GetValue(target);
				PropertyInfo p = t.GetProperty(field, All);
				if (p != null) return (T)p.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, field);
		}

		/// <summary>
		/// Runs action; each modal window it opens is handed to the next answer. A window that no
		/// answer is left for is cancelled and the test fails, so nothing waits forever. Returns
		/// the texts of the windows that were answered (a message box's message, else its title).
		/// </summary>
		public static List<string> WithDialogs(Action action, params Action<Form>[] answers)
		{
			var seen = new HashSet<Form>();
			var texts = new List<string>();
			int next = 0;
			string unexpected = null;
			var timer = new System.Windows.Forms.Timer { Interval = 150 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				{
					if (!f.Modal || !f.Visible || seen.Contains(f)) continue;
					seen.Add(f);
					texts.Add(MessageOf(f));
					if (next < answers.Length) answers[next++](f);
					else { unexpected = unexpected ?? MessageOf(f); f.DialogResult = DialogResult.Cancel; }
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
			if (unexpected != null) Assert.Fail("Unexpected dialog: " + unexpected);
			Assert.AreEqual(answers.Length, next, "Dialogs answered; seen: " + string.Join(" | ", texts));
			return texts;
		}

		/// <summary>The message of a message box, or the title of any other window.</summary>
		public static string MessageOf(Form f)
		{
			FieldInfo fi = f.GetType().GetField("msgbox_text", All);
			return fi != null ? (string)fi.GetValue(f) : f.Text;
		}

		/// <summary>Answers a window by pressing the button with this text (OK, Cancel, Yes, No ...).</summary>
		public static Action<Form> Press(string buttonText)
		{
			return f =>
			{
				Button b = Controls(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == buttonText);
				if (b == null) { f.DialogResult = DialogResult.Cancel; Assert.Fail("No button " + buttonText + " in " + MessageOf(f)); }
				b.PerformClick();
			};
		}

		/// <summary>Does something to the window (fill its fields), then presses a button.</summary>
		public static Action<Form> Fill(Action<Form> fill, string buttonText = "OK")
		{
			return f => { fill(f); Press(buttonText)(f); };
		}

		/// <summary>Answers an open or save file dialog with a path (and a 1-based filter index).</summary>
		public static Action<Form> FileDialog(string path, int filterIndex = 0)
		{
			return f =>
			{
				var combos = Controls(f).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToList();
				if (filterIndex > 0) combos.First(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filterIndex - 1;
				combos.First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
				Controls(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
		}

		/// <summary>The folder that holds the SQL Server stand-in's servers, one folder each.</summary>
		public static string StandInRoot
		{
			get { return (string)typeof(FormMain).Assembly.GetType("System.Data.OleDb.SqlServerStandIn").GetProperty("Root", All).GetValue(null); }
		}

		public static IEnumerable<Control> Controls(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control k in Controls(c)) yield return k;
			}
		}
	}
}
