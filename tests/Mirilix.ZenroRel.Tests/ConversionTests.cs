using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirilix.SDK;
using Xunit;

namespace Mirilix.ZenroRel.Tests
{
	/// <summary>
	/// Loading the plug-in and converting the active drawing: the licence check, and the work behind
	/// it (each name of the plot list plotted into a PubDoc, then saved as a PDF).
	/// </summary>
	public class ConversionTests : AcadTestBase
	{
		[Fact]
		public void TheLoadedPluginPassesAutoCADsOpenAndSaveEventsOn()
		{
			ArrayList events = new ArrayList();
			Plugin.OnDocOpen += delegate(string pName) { events.Add("open " + pName); };
			Plugin.OnDocSave += delegate(string pName) { events.Add("save " + pName); };

			AcadNativeDoc doc = Open();
			string file = doc.FullName;
			// Closing with save raises the save event for the same full name as the open event.
			doc.CloseDoc(true);

			Assert.Equal(new object[] { "open " + file, "save " + file }, events.ToArray());
		}

		[Fact]
		public void CreateNativeAppStartsAutoCADAndReleaseNativeAppQuitsIt()
		{
			PushbuttonPub pub = new PushbuttonPub();
			Assert.Equal(pbResult.pbSuccess, pub.CreateNativeApp("AutoCAD"));
			AutoCAD.AcadApplication app = (AutoCAD.AcadApplication)pub.Plugin.NativeApp;
			string file = Path.Combine(m_sTemp, "own.dwd");
			File.WriteAllText(file, "layout Model 0 11 8.5 inches ANSI_A_(11.00_x_8.50_Inches)\n");
			Assert.Equal(file, pub.Plugin.OpenDoc(file).FullName);
			Assert.Equal(pbResult.pbSuccess, pub.ReleaseNativeApp());
			Assert.Null(app.ActiveDocument);
		}

		[Fact]
		public void ConvertToPDFStopsAtTheLicenceCheck()
		{
			Open();
			// The return value is false and no PDF exists anywhere under the test folder.
			Assert.False(Plugin.ConvertToPDF(0, 102));
			Assert.Empty(Directory.GetFiles(m_sTemp, "*.pdf", SearchOption.AllDirectories));
		}

		/// <summary>
		/// Mode 0 gives only the current layout (CTAB Second); mode 1 gives paper layouts in tab
		/// order, First then Second, though the drawing lists Second first, with Model put first
		/// when included; mode 2 gives the named views.
		/// </summary>
		[Theory]
		[InlineData(0, false, "Second")]
		[InlineData(1, false, "First,Second")]
		[InlineData(1, true, "Model,First,Second")]
		[InlineData(2, false, "V1,V2")]
		public void EachNameOfThePlotListBecomesAPageAtItsPaperSize(int pWhatToPlot, bool pIncludeModel, string pNames)
		{
			Plugin.GlobalConversionSettings.Set("WhatToPlot", pWhatToPlot.ToString());
			Plugin.GlobalConversionSettings.Set("IncludeModel", pIncludeModel ? "1" : "0");
			AcadNativeDoc doc = Open();
			// GetPlotList is non-public, so it is called through reflection on the drawing's
			// document.
			ArrayList names = (ArrayList)typeof(AcadPlugin).GetMethod("GetPlotList", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Plugin, new object[] { doc.AcadDoc });
			Assert.Equal(pNames.Split(','), names.ToArray());

			// Views are plotted with pByView set, layouts without it.
			PubDoc pub = new PubDoc();
			foreach (string name in names)
				Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, Plot(pub, name, pWhatToPlot == 2));
			string pdf = Save(pub);

			// pdftotext ends each page with a form feed, so texts[i] is page i.
			string[] texts = Run("pdftotext", "\"" + pdf + "\" -").Split('\f');
			double[][] sizes = PageSizes(pdf, names.Count);
			Assert.Equal(names.Count, sizes.Length);
			for (int i = 0; i < names.Count; i++)
			{
				// Views lie in model space, so their pages come from Model.
				string layout = pWhatToPlot == 2 ? "Model" : (string)names[i];
				Assert.Contains(layout, texts[i]);
				// Sizes in points: Model is 11 × 8.5 in = 792 × 612, First 17 × 11 in = 1224 ×
				// 792, and Second's A4 210 × 297 mm × 72 / 25.4 ≈ 595.3 × 841.9.
				double[] size = layout == "Model" ? new double[] { 792, 612 } : layout == "First" ? new double[] { 1224, 792 } : new double[] { 595.3, 841.9 };
				// A precision of 0 compares the values rounded to whole points.
				Assert.Equal(size[0], sizes[i][0], 0);
				Assert.Equal(size[1], sizes[i][1], 0);
			}
		}

		/// <summary>
		/// The second "Title Block" insert has no hyperlink of its own, and the MText with a link
		/// lies inside the block definition, so it appears once per insert.
		/// </summary>
		static readonly string[] ENTITIES = {
			"entity Model AcDbText 0 0 10 10", "hyperlink http://text.example/",
			"entity Model AcDbLine 10 10 20 20", "hyperlink http://line.example/|Line|",
			"entity Model AcDbViewport 20 20 30 30", "hyperlink http://vport.example/",
			"entity Model AcDbBlockReference 30 30 40 40 \"Title Block\"", "hyperlink http://block.example/",
			"attribute __SHEET# A-1", "attribute EMPTY \"\"", "constant FIRM Acme",
			"entity Model AcDbBlockReference 40 40 50 50 \"Title Block\"", "attribute __SHEET# A-2",
			"entity \"Title Block\" AcDbMText 0 0 5 5", "hyperlink http://nested.example/",
			"entity First AcDbLine 1 1 5 5", "hyperlink http://sheet.example/",
			"var CTAB Model" };

		/// <summary>
		/// Case one expects the block's own link once and the nested link twice, once per insert;
		/// case two expects only the line's and the viewport's links, the line's cut at the '|'.
		/// </summary>
		[Theory]
		[InlineData("TransferTextHlinks,TransferBlockHlinks,TransferAttributes",
			"http://block.example/,http://nested.example/,http://nested.example/,http://text.example/")]
		[InlineData("TransferDrawingHlinks,TransferVPortHlinks", "http://line.example/,http://vport.example/")]
		public void TheHyperlinksOfTheKindsSwitchedOnBecomeLinksAndBlockAttributesCustomInfo(string pOn, string pUrls)
		{
			foreach (string key in pOn.Split(','))
				Plugin.GlobalConversionSettings.Set(key, "1");
			AcadNativeDoc doc = Open(ENTITIES);
			PubDoc pub = new PubDoc();
			Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, Plot(pub, "Model"));
			// Document info as ConvertToPDF sets it.
			pub.SetDocInfo(doc.FullName, (string)doc.AcadDoc.GetVariable("LOGINNAME"), DateTime.Now, DateTime.Now);
			string pdf = Save(pub);

			// The header line is skipped, the URL is the last field of each row, and sorting makes
			// annotation order irrelevant.
			string[] urls = Run("pdfinfo", "-url \"" + pdf + "\"").Split('\n').Skip(1)
				.Select(l => l.Trim().Split(' ').Last()).Where(u => u.Length > 0).OrderBy(u => u).ToArray();
			Assert.Equal(pUrls.Split(','), urls);
			Dictionary<string, string> info = Info(pdf);
			Assert.Equal(doc.FullName, info["Title"]);
			Assert.Equal("jdoe", info["Author"]);
			bool attributes = pOn.Contains("TransferAttributes");
			// Keys join the block name with a hyphen in place of the space, its insert number and
			// the tag without its leading underscores; with attributes off, three empty values
			// joined give two spaces.
			Assert.Equal(attributes ? "A-1 A-2 Acme" : "  ", string.Join(" ", new string[] { "Title-Block_1/SHEET", "Title-Block_2/SHEET", "Title-Block_1/FIRM" }
				.Select(k => info.ContainsKey(k) ? info[k] : "")));
			// An attribute with an empty value produces no entry.
			Assert.DoesNotContain("Title-Block_1/EMPTY", info.Keys);
		}

		[Fact]
		public void AModelPlotOfTheExtentsKeepsTheLinks()
		{
			Plugin.GlobalConversionSettings.Set("TransferTextHlinks", "1");
			Open(ENTITIES.Concat(new[] { "plot Model PlotType acExtents" }).ToArray());
			PubDoc pub = new PubDoc();
			Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, Plot(pub, "Model"));
			Assert.Equal(3, pub.AnnotationCount);	// the text and the block's text, inserted twice
			// The page's PS file is deleted by the test itself, as this PubDoc is never saved.
			File.Delete(pub.GetPsFileName(0));
		}

		[Fact]
		public void APaperLayoutsPlotDropsTheLinksWithAWarning()
		{
			Plugin.GlobalConversionSettings.Set("TransferDrawingHlinks", "1");
			Open(ENTITIES);
			PubDoc pub = new PubDoc();
			// The warning still comes with one page added, but with no annotations.
			Assert.Equal(AddToPubDocResultEnu.pbWarnAcadPlotTypeNotSupportAnnotations, Plot(pub, "First"));
			Assert.Equal(1, pub.GetPageCount());
			Assert.Equal(0, pub.AnnotationCount);
			File.Delete(pub.GetPsFileName(0));
		}
	}
}
