using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Mirilix.SDK.Tests
{
	/// <summary>
	/// A plug-in with no CAD system behind it: what GUITap needs (a help file, an active document).
	/// </summary>
	public class TestPlugin : APlugin
	{
		/// <summary>
		/// Initialization reports success and both conversions report failure, so a test gets no
		/// further than the GUI.
		/// </summary>
		public override bool Initialize(object pNativeApp) => true;
		public override bool InitializeNoApp() => true;
		public override bool ConvertToPDF(int pHwnd, int pRegCode) => false;
		public override bool ConvertToPDF(int pHwnd, int pRegCode, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName, bool pOpenInViewer, bool pDeletePsFile) => false;
		public override string Version() => "";
		public override void QuitApp() { }
		/// <summary>
		/// Each call returns a new TestDoc, so two calls never give the same object.
		/// </summary>
		public override ANativeDoc GetActiveDoc() => new TestDoc(this);
		protected override ANativeDoc CreateNativeDoc() => new TestDoc(this);
		public override string GetHelpFile() => "";
		public override bool SetBatchEnabled() => false;
		public override bool ResetBatchEnabled() => false;
	}

	/// <summary>
	/// A document that can only be refreshed.
	/// </summary>
	public class TestDoc : ANativeDoc
	{
		/// <summary>
		/// Only Refresh succeeds; every other member throws NotSupportedException, so a test that
		/// reaches one of them fails at that call.
		/// </summary>
		public TestDoc(APlugin pPlugin) : base(pPlugin) { }
		public override bool Refresh() => true;
		public override bool Initialize(object pCadDoc) => throw new NotSupportedException();
		public override bool OpenDoc(ref object pNativeApp, string pFileName) => throw new NotSupportedException();
		public override bool GetDoc(ref object pNativeApp, ref object pDoc) => throw new NotSupportedException();
		public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView) => throw new NotSupportedException();
		public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw) => throw new NotSupportedException();
		public override bool CloseDoc(bool pSave) => throw new NotSupportedException();
		public override bool ReleaseDoc() => throw new NotSupportedException();
		public override bool ExeCmd(string pCmd, string pArgs) => throw new NotSupportedException();
		public override int SheetCount => throw new NotSupportedException();
		public override string GetSheetName(int pSheetNum) => throw new NotSupportedException();
		public override string CurrentSheetName { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override string CurrentPageType => throw new NotSupportedException();
		public override PbWindowStateEnu WindowState { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override string FullName => throw new NotSupportedException();
		public override string Name => throw new NotSupportedException();
		public override bool IsActive => throw new NotSupportedException();
		public override bool GetPoint(out double pXpos, out double pYpos) => throw new NotSupportedException();
		public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2) => throw new NotSupportedException();
		public override string[] GetNativeData(string pKey) => throw new NotSupportedException();
		public override bool SetNativeData(string pKey, string[] pData) => throw new NotSupportedException();
		public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY) => throw new NotSupportedException();
	}

	/// <summary>
	/// Sets only a caption; every ATabin member keeps its base behaviour.
	/// </summary>
	public class FirstTab : ATabin
	{
		public FirstTab() { Caption = "First"; }
	}

	public class SecondTab : ATabin
	{
		public SecondTab() { Caption = "Second"; }
	}

	/// <summary>
	/// A tab that fails while GUITap loads it.
	/// </summary>
	public class BrokenTab : ATabin
	{
		public BrokenTab() { Caption = "Broken"; }
		/// <summary>
		/// The exception is raised from LoadResourceStrings, the step where GUITap loads the tab.
		/// </summary>
		public override void LoadResourceStrings() => throw new InvalidOperationException("no strings");
	}

	static class Support
	{
		/// <summary>
		/// Names and values alternate in pNamesAndValues and each value is stored as a string; an
		/// odd count throws IndexOutOfRangeException at the last name. CreateSubKey opens the key
		/// if it already exists.
		/// </summary>
		public static void Set(RegistryKey pHive, string pKey, params string[] pNamesAndValues)
		{
			using (RegistryKey key = pHive.CreateSubKey(pKey))
				for (int i = 0; i < pNamesAndValues.Length; i += 2)
					key.SetValue(pNamesAndValues[i], pNamesAndValues[i + 1]);
		}

		/// <summary>
		/// Standard output of a program.
		/// </summary>
		public static string Run(string pFile, string pArguments)
		{
			// Redirecting standard output requires UseShellExecute to be false.
			ProcessStartInfo psi = new ProcessStartInfo(pFile, pArguments) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process p = Process.Start(psi))
			{
				// The output is read to the end before WaitForExit, because waiting first could
				// block once the child fills the pipe.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		/// <summary>
		/// Runs pShow, which shows a modal dialog; once it is up, a timer hands it to pInspect and
		/// cancels it. Any other modal window pShow opens (a message box) is cancelled and fails the
		/// test, as does a failure in pInspect.
		/// </summary>
		public static void WhileShown(Action pShow, Action<Form> pInspect)
		{
			// Holds only the first failure; later ones are dropped by the ?? below.
			Exception error = null;
			// Remembers each form already handled, because a cancelled dialog can still be visible
			// on the next tick and must not be inspected twice.
			HashSet<Form> shown = new HashSet<Form>();
			// A Windows Forms timer raises Tick on the UI thread; the modal dialog's message loop
			// dispatches it while pShow is blocked in ShowDialog.
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate {
					foreach (Form form in Application.OpenForms)
						if (form.Modal && form.Visible && shown.Add(form))
						{
							try
							{
								// A second modal form (for example a message box after the dialog)
								// is recorded as the failure but still cancelled below so that
								// pShow can return.
								if (shown.Count > 1)
									throw new InvalidOperationException("also shown: " + form.GetType().Name + " " + form.Text);
								pInspect(form);
							}
							catch (Exception e) { error = error ?? e; }
							// Setting DialogResult on a modal form closes it and makes ShowDialog
							// return.
							form.DialogResult = DialogResult.Cancel;
							// At most one form is handled per tick, and the loop is left before
							// closing can change OpenForms.
							return;
						}
				};
				timer.Start();
				pShow();
			}
			// Fails when no modal form was ever seen, so a pShow that returns without showing
			// anything does not pass.
			Assert.NotEmpty(shown);
			// ExceptionDispatchInfo rethrows with the original stack trace rather than the trace
			// of this line.
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>
		/// A private field of pObject.
		/// </summary>
		public static T Field<T>(object pObject, string pName)
		{
			// Finds only instance fields declared on the runtime type itself, not private fields
			// of its base classes; an unknown name gives null and a NullReferenceException, a
			// wrong T an InvalidCastException.
			return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
		}
	}
}
