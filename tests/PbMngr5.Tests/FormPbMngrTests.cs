/*
 * Tests the FormPbMngr window, which lists host applications with check boxes and installs or
 * removes the add-in for each ticked or unticked row when OK is pressed. The constructor creates a
 * temporary pb folder with stub menus, bitmaps and a plotter file and points InstallFolder at it.
 * Each test then adds host keys, drives the form through Apply and IsListedChecked, and checks
 * registry values and copied files. Every check opens a fresh form, so the ticks it sees come from
 * what the last OK left in the registry and on disk. Dispose removes the four registry roots from
 * both hives and deletes the temporary folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.PbMngr5;
using Xunit;

namespace PbMngr5.Tests
{
	/// <summary>
	/// Runs PbMngr5's window over application keys and folders that each test makes in the
	/// registry and a temporary folder, and removes them afterwards.
	/// </summary>
	public class FormPbMngrTests : IDisposable
	{
		const string PB_KEY = @"Software\Mirilix Software\Pushbutton PDF";
		/// <summary>
		/// The GUID keeps each test instance's folder apart.
		/// </summary>
		readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "pbmngr5-" + Guid.NewGuid().ToString("N"));
		readonly string m_sPbFolder;

		public FormPbMngrTests()
		{
			m_sPbFolder = Folder("pb");
			// Each stub holds its own name in brackets, so a copied file shows which source it
			// came from.
			foreach (string sFile in new string[] { "BbPdfSm.bmp", "BbPdfLg.bmp", "BbSetSm.bmp", "BbSetLg.bmp", "BbBatSm.bmp",
				"BbBatLg.bmp", "BbOLPSm.bmp", "BbOLPLg.bmp", "PbPDF.mns", "PbPDF.mnu", "PbPDFLt.mns", "PbPDFLt.mnu" })
				File.WriteAllText(Path.Combine(Folder(@"pb/Menus"), sFile), "[" + sFile + "]\n");
			File.WriteAllText(Path.Combine(Folder(@"pb/PC3"), "Mirilix.pmp"), "pmp");
			// InstallFolder under the machine key is where the form finds the stubs.
			SetValues(Registry.LocalMachine, PB_KEY + @"\AutoCAD", "InstallFolder", m_sPbFolder);
		}

		public void Dispose()
		{
			// Both hives are swept because the tests write to each; with false, missing keys are
			// skipped without an error.
			foreach (string sKey in new string[] { @"Software\Autodesk", @"Software\Mirilix Software", @"Software\Microsoft", @"Software\Solidworks" })
			{
				Registry.LocalMachine.DeleteSubKeyTree(sKey, false);
				Registry.CurrentUser.DeleteSubKeyTree(sKey, false);
			}
			Directory.Delete(m_sTemp, true);
		}

		string Folder(string pName)
		{
			// CreateDirectory also returns an existing folder, so Folder both creates a path and
			// looks it up.
			return Directory.CreateDirectory(Path.Combine(m_sTemp, pName)).FullName;
		}

		/// <summary>
		/// The arguments alternate as name and value: index i is a name and i + 1 its value.
		/// </summary>
		static void SetValues(RegistryKey pHive, string pKey, params string[] pNamesAndValues)
		{
			using (RegistryKey key = pHive.CreateSubKey(pKey))
				for (int i = 0; i < pNamesAndValues.Length; i += 2)
					key.SetValue(pNamesAndValues[i], pNamesAndValues[i + 1]);
		}

		static object Value(RegistryKey pHive, string pKey, string pName)
		{
			// Returns null both when the key is missing and when the value is.
			using (RegistryKey key = pHive.OpenSubKey(pKey))
				return key == null ? null : key.GetValue(pName);
		}

		string AddAcad(string pRelease, string pLocation, string pProduct)
		{
			string sKey = @"Software\Autodesk\AutoCAD\" + pRelease + @"\ACAD-1:409";
			// The ProductName value is the row text that the tests look up in the list.
			SetValues(Registry.LocalMachine, sKey, "AcadLocation", pLocation, "ProductName", pProduct);
			return sKey;
		}

		static FormPbMngr Open()
		{
			FormPbMngr form = new FormPbMngr();
			// Show raises Load, so whatever the form does there has run before the list is read.
			form.Show();
			return form;
		}

		static CheckedListBox List(FormPbMngr pForm)
		{
			// With true, Find searches nested controls as well; the first control with that name
			// is taken.
			return (CheckedListBox)pForm.Controls.Find("checkedListBoxApps", true)[0];
		}

		/// <summary>Opens the window, sets the row of pProduct and presses OK.</summary>
		static void Apply(string pProduct, bool pChecked)
		{
			FormPbMngr form = Open();
			CheckedListBox list = List(form);
			// If the product is not listed, IndexOf gives -1 and SetItemChecked throws.
			list.SetItemChecked(list.Items.IndexOf(pProduct), pChecked);
			((Button)form.Controls.Find("buttonOK", true)[0]).PerformClick();
			// Pressing OK is expected to close the form, and closing a form shown modelessly
			// disposes it.
			Assert.True(form.IsDisposed);
		}

		static bool IsListedChecked(string pProduct)
		{
			// The using block discards the form without pressing OK, so only the tick state is
			// read.
			using (FormPbMngr form = Open())
			{
				CheckedListBox list = List(form);
				return list.GetItemChecked(list.Items.IndexOf(pProduct));
			}
		}

		[Fact]
		public void TickingAnAutoCADRowInstallsTheAddInAndUntickingRemovesIt()
		{
			string sAcad = Folder("acad");
			Folder(@"acad/Support");
			Folder(@"acad/Drv");
			// A compiled menu placed beforehand must be deleted by the install.
			File.WriteAllText(Path.Combine(sAcad, @"Support/PbPDF.mnc"), "compiled");
			string sKey = AddAcad("R15.0", sAcad, "AutoCAD 2002");
			Assert.False(IsListedChecked("AutoCAD 2002"));

			Apply("AutoCAD 2002", true);
			// REGPATH points at the machine ARX key and is written with the \\HKEY_LOCAL_MACHINE
			// prefix.
			Assert.Equal(@"\\HKEY_LOCAL_MACHINE\Software\Mirilix Software\Pushbutton PDF\AutoCAD\ARX",
				Value(Registry.LocalMachine, sKey + @"\Applications\PushbuttonPDF", "REGPATH"));
			// The copy keeps the stub's bracketed name, which shows it came from pb/Menus.
			Assert.Equal("[PbPDF.mnu]\n", File.ReadAllText(Path.Combine(sAcad, @"Support/PbPDF.mnu")));
			Assert.True(File.Exists(Path.Combine(sAcad, @"Support/BbOLPLg.bmp")));
			Assert.True(File.Exists(Path.Combine(sAcad, @"Drv/Mirilix.pmp")));
			Assert.False(File.Exists(Path.Combine(sAcad, @"Support/PbPDF.mnc")));
			Assert.True(IsListedChecked("AutoCAD 2002"));

			// Unticking removes the application key and leaves Support and Drv with no files at
			// all.
			Apply("AutoCAD 2002", false);
			Assert.Null(Registry.LocalMachine.OpenSubKey(sKey + @"\Applications\PushbuttonPDF"));
			Assert.Empty(Directory.GetFiles(Path.Combine(sAcad, "Support")));
			Assert.Empty(Directory.GetFiles(Path.Combine(sAcad, "Drv")));
			Assert.False(IsListedChecked("AutoCAD 2002"));
		}

		[Fact]
		public void R16ReleaseInstallsPerUserFromTheMachineLoader()
		{
			string sRoam = Folder("roam");
			Folder(@"roam/Support");
			Folder(@"roam/Plotters/PMP Files");
			string sKey = AddAcad("R16.0", Folder("acad16"), "AutoCAD 2004");
			// The machine Applications key exists, yet an R16 install must write its entry per
			// user instead.
			Registry.LocalMachine.CreateSubKey(sKey + @"\Applications").Close();
			// RoamableRootFolder in the user hive gives the folder that receives the menus and the
			// pmp file.
			SetValues(Registry.CurrentUser, sKey, "RoamableRootFolder", sRoam);
			// The ARX16 values are copied into the user's application key; LOADER is checked
			// below.
			SetValues(Registry.LocalMachine, PB_KEY + @"\AutoCAD\ARX16", "DESCRIPTION", "PDF", "LOADCTRLS", "2", "LOADER", @"C:\pb\PbPdf16.arx");

			Apply("AutoCAD 2004", true);
			Assert.Equal(@"C:\pb\PbPdf16.arx", Value(Registry.CurrentUser, sKey + @"\Applications\PushbuttonPDF", "LOADER"));
			Assert.Null(Registry.LocalMachine.OpenSubKey(sKey + @"\Applications\PushbuttonPDF"));
			Assert.True(File.Exists(Path.Combine(sRoam, @"Support/PbPDF.mns")));
			Assert.True(File.Exists(Path.Combine(sRoam, @"Plotters/PMP Files/Mirilix.pmp")));
			Assert.True(IsListedChecked("AutoCAD 2004"));
		}

		[Fact]
		public void ApplicationWithoutLocationGetsNoRow()
		{
			// An empty AcadLocation and the $empty$ Location on the LT key both keep those
			// products off the list. Office and SolidWorks still appear, though no keys were made
			// for them.
			AddAcad("R15.0", "", "AutoCAD Empty");
			SetValues(Registry.LocalMachine, @"Software\Autodesk\AutoCAD LT\R8.0\ACLT-1:409", "Location", "$empty$", "ProductName", "LT Empty");
			AddAcad("R15.1", Folder("acad"), "AutoCAD Real");
			using (FormPbMngr form = Open())
			{
				CheckedListBox list = List(form);
				Assert.Equal(new object[] { "AutoCAD Real", "Microsoft Office", "SolidWorks" }, new System.Collections.ArrayList(list.Items).ToArray());
			}
		}

		[Fact]
		public void LtInstallMergesItsMenuAndRemovalRestoresTheOriginal()
		{
			string sLt = Folder("lt");
			string sSupport = Folder(@"lt/Support");
			foreach (string sExt in new string[] { "mns", "mnu", "mnr", "mnc" })
				File.WriteAllText(Path.Combine(sSupport, "aclt." + sExt), "original " + sExt + "\n");
			SetValues(Registry.LocalMachine, @"Software\Autodesk\AutoCAD LT\R8.0\ACLT-1:409", "Location", sLt, "ProductName", "AutoCAD LT 2002");
			Assert.False(IsListedChecked("AutoCAD LT 2002"));

			Apply("AutoCAD LT 2002", true);
			// Install appends the PbPDFLt menu to aclt.mnu, keeps the original as BB_aclt.mnu and
			// deletes aclt.mnc.
			Assert.Equal("original mnu\n[PbPDFLt.mnu]\n", File.ReadAllText(Path.Combine(sSupport, "aclt.mnu")));
			Assert.Equal("original mnu\n", File.ReadAllText(Path.Combine(sSupport, "BB_aclt.mnu")));
			Assert.False(File.Exists(Path.Combine(sSupport, "aclt.mnc")));
			Assert.True(IsListedChecked("AutoCAD LT 2002"));

			// Removal copies each BB_ backup back, deletes the backups and leaves no PbPDF files.
			Apply("AutoCAD LT 2002", false);
			foreach (string sExt in new string[] { "mns", "mnu", "mnr", "mnc" })
			{
				Assert.Equal("original " + sExt + "\n", File.ReadAllText(Path.Combine(sSupport, "aclt." + sExt)));
				Assert.False(File.Exists(Path.Combine(sSupport, "BB_aclt." + sExt)));
			}
			Assert.Empty(Directory.GetFiles(sSupport, "PbPDF*"));
			Assert.False(IsListedChecked("AutoCAD LT 2002"));
		}

		[Fact]
		public void LtInstallWithoutCompiledMenusStillMergesItsMenu()
		{
			// Only mnu and mns exist here, so the merge must not depend on mnr or mnc files.
			string sSupport = Folder(@"lt/Support");
			File.WriteAllText(Path.Combine(sSupport, "aclt.mnu"), "original mnu\n");
			File.WriteAllText(Path.Combine(sSupport, "aclt.mns"), "original mns\n");
			SetValues(Registry.LocalMachine, @"Software\Autodesk\AutoCAD LT\R8.0\ACLT-1:409", "Location", Folder("lt"), "ProductName", "AutoCAD LT 2002");

			Apply("AutoCAD LT 2002", true);
			Assert.Equal("original mnu\n[PbPDFLt.mnu]\n", File.ReadAllText(Path.Combine(sSupport, "aclt.mnu")));
		}

		[Fact]
		public void OfficeAndSolidWorksRegistration()
		{
			SetValues(Registry.LocalMachine, PB_KEY + @"\SolidWorks", "CLSID", "{0000-PB}");
			Apply("Microsoft Office", true);
			Apply("SolidWorks", true);
			Assert.Equal("1", Value(Registry.LocalMachine, PB_KEY + @"\Office", "INSTALL"));
			// LoadBehavior is written as a DWORD, so it reads back as the int 3.
			Assert.Equal(3, Value(Registry.LocalMachine, @"Software\Microsoft\Office\Word\Addins\MirilixOfficeAddIn.Connect", "LoadBehavior"));
			// The CLSID goes into the default value (empty name) of the current user's SolidWorks
			// startup key.
			Assert.Equal("{0000-PB}", Value(Registry.CurrentUser, @"SOFTWARE\Solidworks\Startup\Applications\Mirilix Pushbutton PDF", ""));
			Assert.True(IsListedChecked("Microsoft Office"));
			Assert.True(IsListedChecked("SolidWorks"));

			Apply("Microsoft Office", false);
			Apply("SolidWorks", false);
			// Office removal sets INSTALL to "0" rather than deleting it, and removes the Excel,
			// PowerPoint and Word add-in keys.
			Assert.Equal("0", Value(Registry.LocalMachine, PB_KEY + @"\Office", "INSTALL"));
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Solidworks\Startup\Applications\Mirilix Pushbutton PDF"));
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Solidworks\Applications\Mirilix Pushbutton PDF"));
			foreach (string sApp in new string[] { "Excel", "PowerPoint", "Word" })
				Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\" + sApp + @"\Addins\MirilixOfficeAddIn.Connect"));
			Assert.False(IsListedChecked("Microsoft Office"));
		}
	}
}
