using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using AutoCAD;
using Mirilix.SDK;
using Xunit;

namespace Mirilix.Tab.Tests
{
	/// <summary>
	/// The host's and installer's part, once for all tests: the AutoCAD plug-in and the two tabs
	/// registered, the AutoCAD stand-in with a drawing open, PushbuttonPub over it. Removes its
	/// registry keys and files at the end.
	/// </summary>
	public sealed class Host : IDisposable
	{
		public const string PB_KEY = @"Software\Mirilix Software\Pushbutton PDF";
		const string TABS_KEY = @"SOFTWARE\Mirilix.SDK.Pushbutton.Pub";
		const string DRAWING =
			"layout Model 0 11 8.5 inches ANSI_A_(11.00_x_8.50_Inches)\n" +
			"layout Layout1 1 297 210 mm ISO_A4_(297.00_x_210.00_MM)\n" +
			"plot Layout1 PlotType acLayout\nplot Layout1 CenterPlot 0\nplot Layout1 PlotOrigin 5 5\n" +
			"view Front 500 400 1000 800\nview Detail 150 120 100 80\n" +
			"entity Layout1 AcDbLine 10 10 280 200\nvar CTAB Layout1\n";

		public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tab-tests-" + Guid.NewGuid().ToString("N"))).FullName;
		public readonly PushbuttonPub Pub = new PushbuttonPub();

		public Host()
		{
			try
			{
				// The plug-in and the tabs are registered at the paths they were loaded from, so that
				// GUITap's tabs are this test's types.
				Registry.CurrentUser.DeleteSubKeyTree(PB_KEY + @"\AutoCAD", false);	// no media list cached by an earlier run (Mono gives its names lowercased)
				Set(Registry.LocalMachine, PB_KEY + @"\Plugins", "AutoCAD", typeof(Mirilix.ZenroRel.AcadPlugin).Assembly.Location);
				Set(Registry.LocalMachine, PB_KEY + @"\AutoCAD", "InstallFolder", Folder, "SettingsFolder", Folder, "HelpFile", Path.Combine(Folder, "help.chm"));
				Type[] tabs = { typeof(AcadConversionSettingsTab), typeof(AcadPageSetupTab) };
				for (int i = 0; i < tabs.Length; i++)
					Set(Registry.LocalMachine, TABS_KEY + @"\" + tabs[i].Name, "Order", i.ToString(),
						StringDecoder.Decode("\n;.2"), tabs[i].Assembly.Location, StringDecoder.Decode("\u0014;7?"), tabs[i].FullName);
				string drawing = Path.Combine(Folder, "test.dwd");
				File.WriteAllText(drawing, DRAWING);
				AcadApplication app = new AcadApplication(Folder);
				app.Documents.Open(drawing, false, null);
				if (Pub.SetNativeApp("AutoCAD", app) != pbResult.pbSuccess || Pub.GUI == null)
					throw new InvalidOperationException("the plug-in did not load");
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		public void Dispose()
		{
			Registry.LocalMachine.DeleteSubKeyTree(PB_KEY, false);
			Registry.LocalMachine.DeleteSubKeyTree(TABS_KEY, false);
			Registry.CurrentUser.DeleteSubKeyTree(PB_KEY, false);
			Directory.Delete(Folder, true);
		}

		public static void Set(RegistryKey pHive, string pKey, params string[] pNamesAndValues)
		{
			using (RegistryKey key = pHive.CreateSubKey(pKey))
				for (int i = 0; i < pNamesAndValues.Length; i += 2)
					key.SetValue(pNamesAndValues[i], pNamesAndValues[i + 1]);
		}

		/// <summary>
		/// Runs pShow, which shows a modal dialog, while a timer posts the steps one a tick to the
		/// dialogs' message loop (posted, so that a step may open another modal window). A failing
		/// step, or a dialog still open well after the last step, closes every open window; the
		/// failure is thrown here.
		/// </summary>
		public static void Drive(Action pShow, params Action[] pSteps)
		{
			int next = 0, idle = 0;
			Exception error = null;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 250;
			timer.Tick += delegate {
				if (error != null || ++idle > 30 + pSteps.Length) {
					if (error == null)
						error = new TimeoutException("dialog left open after step " + next);
					for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
						Application.OpenForms[i].Close();
				}
				else if (next < pSteps.Length) {
					Action step = pSteps[next++];
					SynchronizationContext.Current.Post(delegate {
						try { step(); }
						catch (Exception e) { error = e; }
					}, null);
				}
			};
			timer.Start();
			try { pShow(); }
			finally { timer.Dispose(); }
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			Assert.Equal(pSteps.Length, next);
		}

		/// <summary>The control of that name inside pParent.</summary>
		public static T Find<T>(Control pParent, string pName) where T : Control
		{
			return (T)pParent.Controls.Find(pName, true)[0];
		}

		/// <summary>The window of type T opened last and still showing.</summary>
		public static T Open<T>() where T : Form
		{
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
				if (Application.OpenForms[i] is T && Application.OpenForms[i].Visible)
					return (T)Application.OpenForms[i];
			throw new InvalidOperationException(typeof(T).Name + " is not open");
		}
	}

	[CollectionDefinition("Host")]
	public class HostCollection : ICollectionFixture<Host>
	{
	}
}
