/*
 * Tests conversion settings that persist between runs, and plots that fail. The first test writes
 * with Update, checks two registry keys, undoes unsaved edits with Restore, and reads everything
 * back through a new AcadConversionSettings. The other tests check that a missing machine key
 * yields the caller's default, and that each failing Plot returns its own result, adds no page and
 * puts the printer config path back.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;

namespace Mirilix.ZenroRel.Tests
{
	/// <summary>
	/// The conversion settings between runs, and the plots that fail.
	/// </summary>
	public class SettingsAndErrorTests : AcadTestBase
	{
		[Fact]
		public void UpdateWritesTheRegistryReloadReadsItBackRestoreUndoesWhatWasNotSaved()
		{
			AConversionSettings settings = Plugin.GlobalConversionSettings;
			settings.Set("WhatToPlot", "2");
			settings.Set("OpenInViewer", "0");
			settings.Set("LineMergeAlpha", 0.5);
			Assert.Equal(0, settings.Update());
			Assert.Equal("2", Value(Registry.CurrentUser, PB_KEY + @"\AutoCAD", "WhatToPlot"));
			// Update splits the settings between keys: WhatToPlot goes under PB_KEY\AutoCAD and
			// OpenInViewer under the Brewery plug-in key.
			Assert.Equal("0", Value(Registry.CurrentUser, PB_KEY + @"\Brewery\AutoCAD.plugin", "OpenInViewer"));

			settings.Set("WhatToPlot", "1");
			settings.Set("IncludeModel", "1");
			// Restore returns to the last Update's values, so WhatToPlot goes back to 2 and
			// IncludeModel to 0.
			settings.Restore();
			Assert.Equal("2 0", settings.GetString("WhatToPlot") + " " + settings.GetString("IncludeModel"));

			SetValue(Registry.CurrentUser, PB_KEY + @"\AutoCAD", "TransferTextHlinks", 1);	// a number, not text: not read
			AcadConversionSettings read = new AcadConversionSettings();
			Assert.Equal("2 0 0", read.GetString("WhatToPlot") + " " + read.GetString("OpenInViewer") + " " + read.GetString("TransferTextHlinks"));
			Assert.Equal(0.5, read.GetDouble("LineMergeAlpha"));	// kept in the job options
		}

		[Fact]
		public void AGlobalSettingNotInstalledGivesItsDefault()
		{
			// With false, an already missing key is not an error. The default passed in is then
			// what GetGlobalSetting returns.
			Registry.LocalMachine.DeleteSubKeyTree(PB_KEY + @"\AutoCAD", false);
			Assert.Equal("1", AcadConversionSettings.GetGlobalSetting("NoShowAcad2000PlotterMsg", "1"));
		}

		[Theory]
		[InlineData("Nowhere", "Mirilix PS8 HighRes.pc3", AddToPubDocResultEnu.pbLayoutNotExist)]
		[InlineData("First", null, AddToPubDocResultEnu.pbAcadSetPlotterSearchFolderFailed)]	// no plotter folder
		[InlineData("First", "Other.pc3", AddToPubDocResultEnu.pbRuntimeError)]	// not the plug-in's device: PlotToFile fails
		public void APlotThatFailsAddsNoPageAndLeavesThePlotterFolder(string pLayout, string pDevice, AddToPubDocResultEnu pResult)
		{
			// The plotter folder is removed entirely. When pDevice is given, an empty file of that
			// name is written under pb/PC3; the null row creates no folder.
			Directory.Delete(m_sPc3, true);
			if (pDevice != null)
				File.WriteAllText(Path.Combine(Folder("pb/PC3"), pDevice), "");
			Open();
			PubDoc pub = new PubDoc();
			Assert.Equal(pResult, Plot(pub, pLayout));
			Assert.Equal(0, pub.GetPageCount());
			// The path must be restored on failure too, not only after a successful plot.
			Assert.Equal(Path.Combine(m_sTemp, "acad", "Plotters"), m_oApp.Preferences.Files.PrinterConfigPath);
		}
	}
}
