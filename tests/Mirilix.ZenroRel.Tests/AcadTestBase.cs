using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AutoCAD;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;

namespace Mirilix.ZenroRel.Tests
{
	/// <summary>
	/// Each test gets a temporary folder standing for AutoCAD's folders (Plotters with one device)
	/// and the plug-in's install folder (PC3 with the plug-in's device), the plug-in registered
	/// where PushbuttonPub looks for it, and the AutoCAD stand-in loaded through
	/// SetNativeApp("AutoCAD", app). Dispose removes the registry keys and the folder. A modal
	/// dialog that opens is closed by a timer and fails the test.
	/// </summary>
	public abstract class AcadTestBase : IDisposable
	{
		protected const string PB_KEY = @"Software\Mirilix Software\Pushbutton PDF";
		protected readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "zenrorel-" + Guid.NewGuid().ToString("N"));
		protected readonly string m_sPc3;
		protected readonly AcadApplication m_oApp;
		protected readonly PushbuttonPub m_oPub = new PushbuttonPub();
		readonly string m_sOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		readonly Timer m_oCloser = new Timer();
		readonly ArrayList m_oShown = new ArrayList();

		/// <summary>Model, two paper layouts listed out of tab order, two views.</summary>
		static readonly string[] DRAWING = {
			"layout Model 0 11 8.5 inches ANSI_A_(11.00_x_8.50_Inches)",
			"layout Second 2 210 297 mm ISO_A4_(210.00_x_297.00_MM)",
			"layout First 1 17 11 inches ANSI_B_(17.00_x_11.00_Inches)",
			"entity Model AcDbLine 0 0 100 80",
			"view V1 25 20 50 40",
			"view V2 75 60 50 40",
			"var LOGINNAME jdoe",
			"var CTAB Second" };

		protected AcadTestBase()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder("config"));	// job options files
			File.WriteAllText(Path.Combine(Folder("acad/Plotters"), "Plotter.pc3"), "");
			Registry.CurrentUser.DeleteSubKeyTree(PB_KEY + @"\AutoCAD", false);	// no user settings, no media list cached by an earlier run (Mono gives its names lowercased)
			m_sPc3 = Folder("pb/PC3");
			File.WriteAllText(Path.Combine(m_sPc3, "Mirilix PS8 HighRes.pc3"), "");
			SetValue(Registry.LocalMachine, PB_KEY + @"\Plugins", "AutoCAD", typeof(AcadPlugin).Assembly.Location);
			SetValue(Registry.LocalMachine, PB_KEY + @"\AutoCAD", "InstallFolder", Path.Combine(m_sTemp, "pb"));
			SetValue(Registry.CurrentUser, PB_KEY + @"\Brewery\AutoCAD.plugin", "OpenInViewer", "0");
			m_oApp = new AcadApplication(Path.Combine(m_sTemp, "acad"));
			Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp("AutoCAD", m_oApp));

			m_oCloser.Interval = 1000;
			m_oCloser.Tick += delegate {
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
				{
					m_oShown.Add(form.GetType().Name + ": " + form.Text);
					form.Close();
				}
			};
			m_oCloser.Start();
		}

		public void Dispose()
		{
			m_oCloser.Dispose();
			m_oPub.ReleaseNativeApp();
			File.Delete(Path.Combine(Path.GetTempPath(), "PbPdfAcad16.log"));
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\Mirilix Software", false);
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Mirilix Software", false);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_sOldConfig);
			Directory.Delete(m_sTemp, true);
			Assert.Empty(m_oShown);
		}

		protected AcadPlugin Plugin
		{
			get { return (AcadPlugin)m_oPub.Plugin; }
		}

		protected string Folder(string pName)
		{
			return Directory.CreateDirectory(Path.Combine(m_sTemp, pName)).FullName;
		}

		protected static void SetValue(RegistryKey pHive, string pKey, string pName, object pValue)
		{
			using (RegistryKey key = pHive.CreateSubKey(pKey))
				key.SetValue(pName, pValue);
		}

		protected static object Value(RegistryKey pHive, string pKey, string pName)
		{
			using (RegistryKey key = pHive.OpenSubKey(pKey))
				return key == null ? null : key.GetValue(pName);
		}

		/// <summary>Writes DRAWING and the extra lines as drawing.dwd, opens it in the stand-in; its native document.</summary>
		protected AcadNativeDoc Open(params string[] pExtra)
		{
			string file = Path.Combine(m_sTemp, "drawing.dwd");
			File.WriteAllLines(file, DRAWING.Concat(pExtra).ToArray());
			m_oApp.Documents.Open(file, false, null);
			return (AcadNativeDoc)Plugin.GetActiveDoc();
		}

		/// <summary>Plots silently as the conversion does, with a copy of the settings' job options.</summary>
		protected AddToPubDocResultEnu Plot(PubDoc pPub, string pName, bool pByView = false)
		{
			return Plugin.GetActiveDoc().PlotLayoutToPubDoc(pPub, pName, Plugin.GlobalConversionSettings.GetJobOptsCopy(), true, pByView);
		}

		protected string Save(PubDoc pPub)
		{
			string pdf = Path.Combine(m_sTemp, "out.pdf");
			Assert.Equal(pbSaveAsResultEnu.SaveAsSuccessful, pPub.SaveAs(0, 102, pdf, Plugin.GlobalConversionSettings.AppName));
			return pdf;
		}

		protected static string Run(string pTool, string pArgs)
		{
			ProcessStartInfo psi = new ProcessStartInfo(pTool, pArgs);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi))
			{
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		/// <summary>Width and height in points of pages 1 to pCount.</summary>
		protected static double[][] PageSizes(string pPdf, int pCount)
		{
			return Regex.Matches(Run("pdfinfo", "-f 1 -l " + pCount + " \"" + pPdf + "\""), @"Page\s+\d+ size:\s+([\d.]+) x ([\d.]+)")
				.Cast<Match>().Select(m => new double[] { double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) }).ToArray();
		}

		/// <summary>The document information, standard and custom, by key.</summary>
		protected static Dictionary<string, string> Info(string pPdf)
		{
			return Run("pdfinfo", "-custom \"" + pPdf + "\"").Split('\n').Where(l => l.Contains(":"))
				.ToDictionary(l => l.Substring(0, l.IndexOf(':')), l => l.Substring(l.IndexOf(':') + 1).Trim());
		}
	}
}
