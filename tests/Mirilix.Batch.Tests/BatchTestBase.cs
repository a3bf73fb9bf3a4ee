using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoCAD;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.Batch;
using Mirilix.ZenroRel;
using Xunit;

namespace Mirilix.Batch.Tests
{
	/// <summary>
	/// Each test gets a temporary folder (AutoCAD's Plotters, the plug-in's PC3 device), the plug-in
	/// registered where PushbuttonPub looks for it, and the AutoCAD stand-in loaded through
	/// SetNativeApp("AutoCAD", app). A timer hands each open form to OnForm (a test's dialog
	/// driver); a form OnForm does not expect is closed and fails the test. Dispose removes the
	/// registry keys and the folder.
	/// </summary>
	public abstract class BatchTestBase : IDisposable
	{
		protected const string PB_KEY = @"Software\Mirilix Software\Pushbutton PDF";
		protected readonly string m_sTemp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"))).FullName;
		protected readonly PushbuttonPub m_oPub = new PushbuttonPub();
		protected readonly ArrayList m_oEvents = new ArrayList();
		protected Func<Form, bool> OnForm = delegate { return false; };
		readonly AcadApplication m_oApp;
		readonly Timer m_oTimer = new Timer();
		readonly ArrayList m_oUnexpected = new ArrayList();

		protected BatchTestBase()
		{
			Directory.CreateDirectory(Path.Combine(m_sTemp, "acad/Plotters"));
			File.WriteAllText(Path.Combine(m_sTemp, "acad/Plotters/Plotter.pc3"), "");
			Directory.CreateDirectory(Path.Combine(m_sTemp, "pb/PC3"));
			File.WriteAllText(Path.Combine(m_sTemp, "pb/PC3/Mirilix PS8 HighRes.pc3"), "");
			Registry.CurrentUser.DeleteSubKeyTree(PB_KEY + @"\AutoCAD", false);	// no media list cached by an earlier run (Mono gives its names lowercased)
			SetValue(Registry.LocalMachine, PB_KEY + @"\Plugins", "AutoCAD", typeof(AcadPlugin).Assembly.Location);
			SetValue(Registry.LocalMachine, PB_KEY + @"\AutoCAD", "InstallFolder", Path.Combine(m_sTemp, "pb"));
			m_oApp = new AcadApplication(Path.Combine(m_sTemp, "acad"));
			Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp("AutoCAD", m_oApp));

			Plugin.OnBatchBegin += delegate { m_oEvents.Add("batch begin"); };
			Plugin.OnBatchEnd += delegate { m_oEvents.Add("batch end"); };
			Plugin.OnSaveAsBegin += delegate(string pName) { m_oEvents.Add("save begin " + Path.GetFileName(pName)); };
			Plugin.OnSaveAsEnd += delegate(string pName) { m_oEvents.Add("save end " + Path.GetFileName(pName)); };
			Plugin.OnDocSave += delegate(string pName) { m_oEvents.Add("doc save " + Path.GetFileName(pName)); };

			m_oTimer.Interval = 300;
			m_oTimer.Tick += delegate {
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
					if (form.Visible && form.Modal && !OnForm(form))
					{
						m_oUnexpected.Add(form.GetType().Name + ": " + form.Text + " " + Describe(form));
						form.Close();
					}
			};
			m_oTimer.Start();
		}

		/// <summary>The texts of a control and its children, to tell an unexpected message box.</summary>
		static string Describe(Control c)
		{
			return c.Text + "/" + string.Join("/", c.Controls.Cast<Control>().Select(Describe));
		}

		public void Dispose()
		{
			m_oTimer.Dispose();
			m_oPub.ReleaseNativeApp();
			Registry.LocalMachine.DeleteSubKeyTree(PB_KEY, false);
			Registry.CurrentUser.DeleteSubKeyTree(PB_KEY, false);
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Mirilix Software\Publish_8", false);
			File.Delete(Path.Combine(Path.GetTempPath(), "PbPdfAcad16.log"));
			Directory.Delete(m_sTemp, true);
			Assert.Empty(m_oUnexpected);
		}

		protected APlugin Plugin
		{
			get { return m_oPub.Plugin; }
		}

		protected BatchCommandManager Batch
		{
			get { return m_oPub.Batch; }
		}

		protected static void SetValue(RegistryKey pHive, string pKey, string pName, object pValue)
		{
			using (RegistryKey key = pHive.CreateSubKey(pKey))
				key.SetValue(pName, pValue);
		}

		/// <summary>Writes a drawing with Model and two paper layouts (Second active) as pName.dwd; its full path.</summary>
		protected string Drawing(string pName)
		{
			string file = Path.Combine(m_sTemp, pName + ".dwd");
			File.WriteAllLines(file, new string[] {
				"layout Model 0 11 8.5 inches ANSI_A_(11.00_x_8.50_Inches)",
				"layout First 1 17 11 inches ANSI_B_(17.00_x_11.00_Inches)",
				"layout Second 2 210 297 mm ISO_A4_(210.00_x_297.00_MM)",
				"plot Second UseStandardScale 0", "plot Second CustomScale 1 20",
				"entity Model AcDbLine 0 0 100 80", "var CTAB Second" });
			return file;
		}

		/// <summary>Open, audit, SaveAs_Begin, plot of First, SaveAs_End and close (with saving) of a drawing.</summary>
		protected BatchCommand[] Queue(uint pID, string pFile)
		{
			return new BatchCommand[] {
				Batch.OpenDoc(pFile), Batch.AuditDoc(pFile, true),
				Batch.SaveAs_Begin(pID, Path.ChangeExtension(pFile, ".pdf")),
				Batch.PlotDoc(pID, pFile, "First", null, null),
				Batch.SaveAs_End(), Batch.CloseDoc(pFile, true) };
		}

		protected static string States(params BatchCommand[] pCommands)
		{
			return string.Join(",", pCommands.Select(c => c.StateString()));
		}

		protected string[] Pdfs()
		{
			return Directory.GetFiles(m_sTemp, "*.pdf", SearchOption.AllDirectories);
		}

		/// <summary>The named field of a form or control (the SDK's dialogs are internal).</summary>
		protected static T Field<T>(object pObject, string pName)
		{
			return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
		}

		protected static Button ButtonOf(Form pForm, string pText)
		{
			return pForm.Controls.OfType<Button>().First(b => b.Text == pText || b.DialogResult.ToString() == pText);
		}
	}
}
