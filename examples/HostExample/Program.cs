using System;
using System.IO;
using Microsoft.Win32;
using AutoCAD;
using Mirilix.SDK;

/// <summary>
/// The host example: does AutoCAD's part for the add-in and no more. It writes what the installer
/// would (install data, plug-in and tab registration, the plug-in's PC3 files), starts the AutoCAD
/// stand-in with a drawing description file, loads the add-in through PushbuttonPub and runs one
/// command as AutoCAD's menu would.
///   HostExample.exe DRAWING.dwd convert|settings|tab NAME|about|log|help|batch|blueprint
/// </summary>
static class HostExample
{
	const string PB_KEY = @"Software\Mirilix Software\Pushbutton PDF";
	const string TABS_KEY = @"SOFTWARE\Mirilix.SDK.Pushbutton.Pub";
	const int HWND = 0;			// AutoCAD's main window: none here
	const int REG_CODE = 102;	// the AutoCAD add-in's product code, as the plug-in's own log asks for it

	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length < 2 || (args[1] == "tab" && args.Length < 3))
		{
			Console.Error.WriteLine("usage: HostExample.exe DRAWING.dwd convert|settings|tab NAME|about|log|help|batch|blueprint");
			return 2;
		}

		string lBin = AppDomain.CurrentDomain.BaseDirectory;
		string lFolder = Path.Combine(Path.GetTempPath(), "HostExample");
		Install(lBin, Path.Combine(lFolder, "Pushbutton PDF"));

		// AutoCAD's part: its current release in the registry (the stand-in plays AutoCAD 2006, R16.2)
		// and its own plot device; then it starts over its folders and opens the drawing.
		Set(Registry.CurrentUser, @"Software\Autodesk\AutoCAD", "CurVer", "R16.2");
		Set(Registry.CurrentUser, @"Software\Autodesk\AutoCAD\R16.2", "CurVer", "ACAD-4001:409");
		string lAcad = Path.Combine(lFolder, "AutoCAD");
		File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(lAcad, "Plotters")).FullName, "DWF6 ePlot.pc3"), "");
		AcadApplication lApp = new AcadApplication(lAcad);
		lApp.Documents.Open(args[0], false, null);

		PushbuttonPub lPub = new PushbuttonPub();
		pbResult lResult = lPub.SetNativeApp("AutoCAD", lApp);
		Console.WriteLine("SetNativeApp: " + lResult + ", version " + lPub.Version);
		if (lResult != pbResult.pbSuccess)
			return 1;

		switch (args[1])
		{
			case "convert":
				Console.WriteLine("ConvertToPDF: " + lPub.Plugin.ConvertToPDF(HWND, REG_CODE));
				break;
			case "settings":
				Console.WriteLine("ShowAllTabs: " + lPub.GUI.ShowAllTabs(HWND, REG_CODE));
				break;
			case "tab":
				string lName = string.Join(" ", args, 2, args.Length - 2);
				Console.WriteLine("ShowSingleTab: " + lPub.GUI.ShowSingleTab(HWND, lName, REG_CODE));
				break;
			case "about":
				lPub.GUI.ShowAbout(HWND, REG_CODE);
				break;
			case "log":
				lPub.GUI.ShowLog();
				break;
			case "help":
				lPub.GUI.ShowHelp();
				break;
			case "batch":
				Console.WriteLine("Batch.Show: " + lPub.Batch.Show(HWND, REG_CODE));
				break;
			case "blueprint":
				lPub.Plugin.BluePrintPDF(HWND, REG_CODE);
				break;
			default:
				Console.Error.WriteLine("unknown command: " + args[1]);
				break;
		}

		Console.WriteLine("ReleaseNativeApp: " + lPub.ReleaseNativeApp());
		return 0;
	}

	/// <summary>
	/// The installer's part: the install folder with the plug-in's PC3 files, the install data,
	/// the plug-in and the two tabs registered. Value names the SDK hides are named through the
	/// SDK's own StringDecoder.
	/// </summary>
	static void Install(string pBin, string pInstallFolder)
	{
		string lPc3 = Directory.CreateDirectory(Path.Combine(pInstallFolder, "PC3")).FullName;
		foreach (string lRes in new string[] { "HighRes", "MidRes" })
			File.WriteAllText(Path.Combine(lPc3, "Mirilix PS8 " + lRes + ".pc3"), "");
		string lSettings = Directory.CreateDirectory(Path.Combine(pInstallFolder, "Settings")).FullName;

		Set(Registry.LocalMachine, @"Software\Mirilix",
			StringDecoder.Decode("\u000C?()354\u001B\u0019\u001B\u001E"), typeof(PushbuttonPub).Assembly.GetName().Version.ToString(),
			StringDecoder.Decode("\u00134).;66\u001C56>?("), pInstallFolder);
		Set(Registry.LocalMachine, PB_KEY + @"\AutoCAD", "InstallFolder", pInstallFolder, "SettingsFolder", lSettings,
			"HelpFile", Path.Combine(pInstallFolder, "Pushbutton PDF.chm"));
		Set(Registry.LocalMachine, PB_KEY + @"\Plugins", "AutoCAD", Path.Combine(pBin, "Mirilix.ZenroRel.dll"));

		string[] lTabs = { "AcadConversionSettingsTab", "AcadPageSetupTab" };
		for (int i = 0; i < lTabs.Length; i++)
			Set(Registry.LocalMachine, TABS_KEY + @"\" + lTabs[i], "Order", i.ToString(),
				StringDecoder.Decode("\n;.2"), Path.Combine(pBin, "Mirilix.Tab.dll"),
				StringDecoder.Decode("\u0014;7?"), "Mirilix.Tab." + lTabs[i]);
	}

	static void Set(RegistryKey pHive, string pKey, params string[] pNamesAndValues)
	{
		using (RegistryKey lKey = pHive.CreateSubKey(pKey))
			for (int i = 0; i < pNamesAndValues.Length; i += 2)
				lKey.SetValue(pNamesAndValues[i], pNamesAndValues[i + 1]);
	}
}
