using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DTicketScannerCE.Tests
{
	// Per i test: una cartella di lavoro nuova per le impostazioni, i tasti come li digita la scansione
	// (wedge) del Dolphin, e i passi eseguiti uno alla volta mentre i form girano.
	static class Wedge
	{
		static Wedge()
		{
			// The static constructor runs before any Wedge member, so this is set before a test
			// creates a browser.
			Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
		}
		public static void InNewFolder()
		{
			string Folder = Path.Combine(Path.GetTempPath(), "dtsce-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			// Changes the process-wide current folder, which is why the assembly turns off test
			// parallelization.
			Environment.CurrentDirectory = Folder;
		}
		public static void Press(Form form, Keys key, char keyChar)
		{
			KeyEventArgs Down = new KeyEventArgs(key);
			Raise(form, "OnKeyDown", Down);
			// A key-down handler that sets SuppressKeyPress drops the character, as with real
			// keys.
			if (Down.SuppressKeyPress == false)
				Raise(form, "OnKeyPress", new KeyPressEventArgs(keyChar));
		}
		public static void Type(Form form, string code)
		{
			foreach (char c in code)
				Press(form, Keys.None, c);
			// Each code ends with Enter, as the wedge sends it.
			Press(form, Keys.Enter, '\r');
		}
		public static T Open<T>() where T : Form
		{
			foreach (Form OpenForm in Application.OpenForms)
				if (OpenForm is T)
					return (T)OpenForm;
			throw new InvalidOperationException(typeof(T).Name + " non è aperto.");
		}
		// Avvia start e, mentre i form girano, esegue un passo per volta; dopo l'ultimo chiude i form.
		public static void Run(Func<Form> start, params Action[] steps)
		{
			Queue<Action> Steps = new Queue<Action>(steps);
			Exception Failure = null;
			Timer Timer = new Timer();
			Timer.Interval = 50;
			Timer.Tick += delegate
			{
				// Stopped while a step runs, so a step that opens a modal dialog does not get the
				// next tick inside it.
				Timer.Stop();
				try
				{
					Steps.Dequeue()();
				}
				catch (Exception e)
				{
					Failure = e;
					// After a failure, the remaining steps are dropped and the forms closed so
					// Application.Run returns.
					Steps.Clear();
				}
				if (Steps.Count > 0)
					Timer.Start();
				else
					for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
						Application.OpenForms[i].Close();
			};
			// Started before start() because start may block in ShowDialog, and then only ticks
			// can drive the steps.
			Timer.Start();
			Form Main = start();
			if (Main != null && Main.IsDisposed == false)
				Application.Run(Main);
			Timer.Dispose();
			if (Failure != null)
				throw new TargetInvocationException(Failure);
		}
		static void Raise(Form form, string method, EventArgs e)
		{
			// Calls the protected OnKeyDown and OnKeyPress so the form's overrides and handlers
			// see the key.
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { e });
		}
	}
}
