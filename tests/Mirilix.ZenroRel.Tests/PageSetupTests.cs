/*
 * Tests AcadPageSetup against drawings opened through the base class, sometimes built from command
 * lines such as SHEET. Each test takes the document's page setup or builds one, changes fields
 * through Set, and checks them through the typed getters or the AutoCAD layout. The tests cover
 * reading the layout's own setup, matching media, storing a custom setup in the drawing's data and
 * a global one in the registry, and leaving the layout unchanged after Plot. The media list sits
 * in a static field that outlives a single test, so ClearMediaList empties both that field and its
 * registry key before the tests that need the list built again.
 */
using System;
using System.IO;
using System.Linq;
using AutoCAD;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;

namespace Mirilix.ZenroRel.Tests
{
	/// <summary>
	/// Page setups: the layout's own (native), one kept in the drawing (custom), one in the
	/// registry (global); media matching; the layout's setup put back after a plot.
	/// </summary>
	public class PageSetupTests : AcadTestBase
	{
		/// <summary>A portrait ANSI A layout turned a quarter, with its own device, origin and scale.</summary>
		static readonly string[] SHEET = {
			"layout Sheet 3 8.5 11 inches ANSI_A_(8.50_x_11.00_Inches)",
			"plot Sheet ConfigName Plotter.pc3", "plot Sheet PlotRotation ac90degrees", "plot Sheet PlotOrigin 5 7",
			"plot Sheet UseStandardScale 0", "plot Sheet CustomScale 1 48", "var CTAB Sheet" };
		/// <summary>
		/// A media name used by both the custom and the global test, paired with a 420 by 297 mm
		/// Media.
		/// </summary>
		const string A3 = "ISO_A3_(420.00_x_297.00_MM)";

		[Fact]
		public void TheNativeSetupIsReadFromTheLayoutAndItsQuarterTurnGoesIntoTheMedia()
		{
			AcadNativeDoc doc = Open(SHEET);
			AcadPageSetup ps = (AcadPageSetup)doc.PageSetup;
			Assert.True(ps.IsInitiallized);
			Assert.Equal(pbPageSetupTypeEnu.pbNativePageSetup, ps.PageSetupType);
			Assert.Equal("Plotter.pc3", ps.GetString("ConfigName"));
			// 48 comes from SHEET's CustomScale 1 48, which applies because UseStandardScale is 0.
			Assert.Equal(48, ps.GetDouble("ScaleDenom"));
			// The origin is kept in unrotated paper terms: X and Y swapped for 90 degrees.
			Assert.Equal(7, ps.GetDouble("PlotOriginX"));
			Assert.Equal(5, ps.GetDouble("PlotOriginY"));
			// The Original fields keep the layout's portrait media and its rotation as the enum
			// value (ac90degrees is 1). The working fields below hold the media turned to 11 by
			// 8.5 with rotation 0, so the paper itself carries the quarter turn.
			Assert.Equal("ANSI_A_(8.50_x_11.00_Inches) 1", ps.GetString("OriginalCanonicalMediaName") + " " + ps.GetString("OriginalPlotRotation"));
			Assert.Equal("ANSI_A_(11.00_x_8.50_Inches) 0", ps.GetString("CanonicalMediaName") + " " + ps.GetString("PlotRotation"));
		}

		/// <summary>
		/// Reflection is needed because the cache field is private and static. Deleting the
		/// registry key as well means nothing of the old list survives for the next build; with
		/// false, a missing key is not an error.
		/// </summary>
		static void ClearMediaList()
		{
			typeof(AcadPageSetup).GetField("g_oMediaList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA, false);
		}

		[Fact]
		public void BuildingTheMediaListLeavesTheModelOnItsOwnPaper()
		{
			ClearMediaList();
			AcadNativeDoc doc = Open();
			// Building the list during Open must not change model space's media along the way.
			Assert.Equal("ANSI_A_(11.00_x_8.50_Inches)", ((AcadDocument)doc.AcadDoc).ModelSpace.Layout.CanonicalMediaName);
		}

		[Fact]
		public void WithoutTheDeviceOrADocumentTheMediaListIsTheBuiltInOne()
		{
			ClearMediaList();
			File.Delete(Path.Combine(m_sPc3, "Mirilix PS8 HighRes.pc3"));	// the folder stays, with no device
			// With the device file gone, Medias falls back to 28 entries.
			Assert.Equal(28, ((System.Collections.ArrayList)Open().PageSetup.Get("Medias")).Count);

			ClearMediaList();
			// Without a document, a global setup still initializes and gets the same 28 entries.
			AcadPageSetup ps = new AcadPageSetup();
			Assert.True(ps.Initialize(null, pbPageSetupTypeEnu.pbGlobalPageSetup));
			Assert.Equal(28, ((System.Collections.ArrayList)ps.Get("Medias")).Count);
		}

		[Fact]
		public void ACustomScaleInMillimetresOnAnInchLayoutGivesThePlotWindowInDrawingUnits()
		{
			AcadNativeDoc doc = Open("var CTAB First");
			AcadPageSetup ps = (AcadPageSetup)doc.PageSetup;
			// With millimetre paper units and a 1:1 custom scale, one drawing unit is one
			// millimetre of paper.
			ps.Set("PaperUnits", "1");
			ps.Set("UseStandardScale", "0");
			ps.Set("ScaleNumer", "1");
			ps.Set("ScaleDenom", "1");
			AcadLayout layout = doc.AcadDoc.Layouts.Item("First");
			// SaveNativePageSetup returns 0 here. The window is then read back from the layout to
			// see the unit conversion it wrote.
			Assert.Equal(0, ps.SaveNativePageSetup(IntPtr.Zero, layout, true, false, Plugin.GetAutocadVersion()));
			object lowerLeft, upperRight;
			layout.GetWindowToPlot(out lowerLeft, out upperRight);
			Assert.Equal(431.8, ((double[])upperRight)[0], 1);	// 17 inches of paper at 1 mm a unit
		}

		/// <summary>
		/// In the second row, 212.5 by 294.5 is 2.5 mm off A4's 210 by 297 each way, inside the
		/// tolerance. In the third row, rotation 3 (ac270degrees) turns 210 by 297 into 297 by 210,
		/// so landscape A4 is chosen.
		/// </summary>
		[Theory]
		[InlineData("ISO_A4_(210.00_x_297.00_MM)", 1, 1, 0, "ISO_A4_(210.00_x_297.00_MM)", true)]	// by name
		[InlineData("", 212.5, 294.5, 0, "ISO_A4_(210.00_x_297.00_MM)", true)]	// by size, 3 mm either way
		[InlineData("ISO_A4_(210.00_x_297.00_MM)", 210, 297, 3, "ISO_A4_(297.00_x_210.00_MM)", true)]	// turned: by the turned size
		[InlineData("", 100, 100, 0, "ANSI_A_(8.50_x_11.00_Inches)", false)]	// none: the first of the list
		public void TheMediaIsMatchedByNameOrSizeAfterTheRotation(string pName, double pWidth, double pHeight, int pRotation, string pMedia, bool pFound)
		{
			AcadPageSetup ps = (AcadPageSetup)Open().PageSetup;
			ps.Set("CanonicalMediaName", pName);
			ps.Set("PaperWidth", pWidth);
			ps.Set("PaperHeight", pHeight);
			ps.Set("PlotRotation", pRotation);
			// False means nothing matched, yet CanonicalMediaName is still set to the list's first
			// entry, as the last row shows. Every row ends with rotation 0.
			Assert.Equal(pFound, ps.ConvertToAvailMedia());
			Assert.Equal(pMedia, ps.GetString("CanonicalMediaName"));
			Assert.Equal(0, ps.GetInt("PlotRotation"));
		}

		[Fact]
		public void ACustomSetupIsKeptInTheDrawingAndReadBack()
		{
			AcadNativeDoc doc = Open(SHEET);
			AcadPageSetup ps = new AcadPageSetup();
			Assert.True(ps.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup));	// none kept yet: the layout's
			ps.SetMedia(new Media(A3, "ISO A3 (420.00 x 297.00 MM)", 420, 297, true));
			ps.Set("ScaleDenom", "100");
			// UsePageSetup 1 here and 2 in the global test go with the setup type that is read
			// back later.
			ps.Set("UsePageSetup", "1");
			Assert.True(ps.Update(doc));
			string file = doc.FullName;
			// Closing and reopening from the file means the read below sees only what Update
			// stored in the drawing.
			doc.CloseDoc(true);

			AcadNativeDoc again = (AcadNativeDoc)Plugin.OpenDoc(file);
			AcadPageSetup read = (AcadPageSetup)again.PageSetup;
			Assert.Equal(pbPageSetupTypeEnu.pbCustomPageSetup, read.PageSetupType);
			// 420 is the A3 media's width and 100 is the ScaleDenom set before Update.
			Assert.Equal(A3 + " 420 100", read.GetString("CanonicalMediaName") + " " + read.GetString("PaperWidth") + " " + read.GetString("ScaleDenom"));

			// Data of fewer than 28 fields gives the layout's own setup; a zero paper width fails.
			string[] data = Enumerable.Repeat("1", 27).ToArray();
			// The stored Plots data is overwritten directly to test how Initialize handles short
			// or bad data.
			again.SetNativeData("Plots", data);
			Assert.True(read.Initialize(again));
			// The fallback gives the same values as the native test: the turned ANSI A media and
			// scale 48.
			Assert.Equal("ANSI_A_(11.00_x_8.50_Inches) 48", read.GetString("CanonicalMediaName") + " " + read.GetString("ScaleDenom"));
			data = Enumerable.Repeat("1", 28).ToArray();
			data[2] = "0";
			again.SetNativeData("Plots", data);
			Assert.False(read.Initialize(again));
		}

		[Fact]
		public void AGlobalSetupIsKeptInTheRegistry()
		{
			AcadNativeDoc doc = Open(SHEET);
			AcadPageSetup ps = new AcadPageSetup();
			Assert.True(ps.Initialize(doc, pbPageSetupTypeEnu.pbGlobalPageSetup));
			Assert.Equal("ANSI_A_(11.00_x_8.50_Inches)", ps.GetString("CanonicalMediaName"));	// none kept yet: the default
			ps.SetMedia(new Media(A3, "ISO A3 (420.00 x 297.00 MM)", 420, 297, true));
			ps.Set("PlotOriginX", 12.5);
			// Update writes the global setup under PB_KEY\AutoCAD in the current user hive.
			ps.Set("UsePageSetup", "2");
			Assert.True(ps.Update(doc));
			// The value is stored as text, so it is compared with the string "12.5".
			Assert.Equal("12.5", Value(Registry.CurrentUser, PB_KEY + @"\AutoCAD", "PlotOriginX"));

			AcadPageSetup read = new AcadPageSetup();
			Assert.True(read.Initialize(doc));	// the drawing names the global setup now
			Assert.Equal(pbPageSetupTypeEnu.pbGlobalPageSetup, read.PageSetupType);
			Assert.Equal(A3 + " 12.5", read.GetString("CanonicalMediaName") + " " + read.GetString("PlotOriginX"));
		}

		[Fact]
		public void TheLayoutsOwnSetupIsPutBackAfterThePlot()
		{
			AcadNativeDoc doc = Open(SHEET);
			AcadLayout layout = doc.AcadDoc.Layouts.Item("Sheet");
			PubDoc pub = new PubDoc();
			Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, Plot(pub, "Sheet"));
			// 792 by 612 points is 11 by 8.5 inches at 72 points an inch.
			Assert.Equal(792, pub.GetPageWidth(0), 0);	// plotted across, on the matching media
			Assert.Equal(612, pub.GetPageHeight(0), 0);
			// The plotted PostScript file is removed so it does not outlive the test.
			File.Delete(pub.GetPsFileName(0));

			// After the plot the layout must still have its own device, portrait media, 90-degree
			// rotation and layout plot type, and the printer config path must be back at the base
			// class's folder.
			Assert.Equal("Plotter.pc3", layout.ConfigName);
			Assert.Equal("ANSI_A_(8.50_x_11.00_Inches)", layout.CanonicalMediaName);
			Assert.Equal(AcPlotRotation.ac90degrees, layout.PlotRotation);
			Assert.Equal(AcPlotType.acLayout, layout.PlotType);
			Assert.Equal(Path.Combine(m_sTemp, "acad", "Plotters"), m_oApp.Preferences.Files.PrinterConfigPath);
		}
	}
}
