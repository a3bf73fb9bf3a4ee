/*
 * Builds PubDoc documents from small PostScript pages and checks the PDF that SaveAs writes by
 * reading it back with pdfinfo, pdfdetach and pdftotext through Support.Run. Each test instance
 * gets its own application key under Brewery.Utilities.BrewReg, set to PDF output without opening
 * a viewer, and its own temporary folder; Dispose removes both. The second test checks the result
 * codes SaveAs returns for an empty document, a blank name and a target that is a folder.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.SDK.Tests
{
	/// <summary>
	/// PubDoc.SaveAs, the conversion behind the licence check (PubDoc.SaveAs does not ask it; the
	/// callers ask PushbuttonPub.ShowRegister first). Each test has its own application settings
	/// (PDF, no viewer) and temporary folder.
	/// </summary>
	public sealed class PubDocTests : IDisposable
	{
		/// <summary>
		/// The GUID keeps this instance's application settings apart from those of any other run.
		/// </summary>
		readonly string m_sApp = "SdkTests" + Guid.NewGuid().ToString("N");
		readonly string m_sTemp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N"))).FullName;

		public PubDocTests()
		{
			Support.Set(Registry.CurrentUser, Brewery.Utilities.BrewReg + m_sApp, "DefaultFileType", ".pdf", "OpenInViewer", "0");
		}

		public void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(Brewery.Utilities.BrewReg + m_sApp, false);
			Directory.Delete(m_sTemp, true);
		}

		/// <summary>
		/// A one-page PostScript file that shows pText.
		/// </summary>
		string Page(string pText)
		{
			string file = Path.Combine(m_sTemp, pText + ".ps");
			// Draws pText at 72,300 points in 20 pt Helvetica. The tests pass single capital
			// words, so pdftotext returns them as they are.
			File.WriteAllText(file, "%!PS\n/Helvetica findfont 20 scalefont setfont 72 300 moveto (" + pText + ") show showpage\n");
			return file;
		}

		static string[] Words(string pText)
		{
			// A null separator array splits at any white space. An ordinal sort makes the check
			// independent of the order in which the extractor emits words: "FIRSTPAGE\nDRAWNTEXT"
			// gives DRAWNTEXT, FIRSTPAGE.
			string[] words = pText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			Array.Sort(words, StringComparer.Ordinal);
			return words;
		}

		[Fact]
		public void SaveAs_writes_the_pages_links_information_attachment_stamp_and_annotations()
		{
			JobOpts letter = new JobOpts();
			letter.FindBest(m_sApp);
			// The copy keeps letter's other options and changes only the size to 842 x 595 points.
			// Page 2 then differs from page 1's 612 x 792, which the pdfinfo checks rely on.
			JobOpts a4 = letter.Copy();
			a4.Width = 842;
			a4.Height = 595;
			PubDoc doc = new PubDoc();
			Assert.Equal(0, doc.AddPage(Page("FIRSTPAGE"), letter, 0));
			Assert.Equal(0, doc.AddPage(Page("SECONDPAGE"), a4, 0));
			doc.AddHyperLink(0, 72, 72, 300, 120, "http://example.com/sdk-link");
			doc.AddCustomInfo("Drawing", "A-101");
			doc.SetDocInfo("Sdk Title", "Sdk Author", DateTime.Now, DateTime.Now);
			// Page indices start at 0, so the stamp goes on the second page and its text is
			// expected in text[1].
			doc.AddTextStamp(1, 100, 100, "STAMPTEXT", "Arial", 14, 0xFF0000, 0);
			PubDocAnnotation ann = doc.AddAnnotation(0, 300, 500, 200, 40);
			ann.SetGrayFill(0);
			ann.TextBegin(5, 10, "Helvetica", 12);
			ann.TextWrite("DRAWNTEXT");
			ann.TextEnd();
			doc.AddRawPS("[ /Keywords (RawKeywords) /DOCINFO pdfmark");
			// The attached file is the second page's PostScript file, which pdfdetach lists as
			// SECONDPAGE.ps.
			Assert.True(doc.AddFileAttach(0, 20, 20, doc.GetPsFileName(1)));
			// The out folder does not exist yet, so a successful SaveAs means the folder was made.
			string pdf = Path.Combine(m_sTemp, "out", "doc.pdf");

			Assert.Equal(pbSaveAsResultEnu.SaveAsSuccessful, doc.SaveAs(0, 0, pdf, m_sApp));

			string info = Support.Run("pdfinfo", "-f 1 -l 2 \"" + pdf + "\"");
			Assert.Matches(@"Pages:\s+2\n", info);
			Assert.Matches(@"Page\s+1 size:\s+612 x 792 pts", info);
			Assert.Matches(@"Page\s+2 size:\s+842 x 595 pts", info);
			info = Support.Run("pdfinfo", "-custom \"" + pdf + "\"");
			Assert.Matches(@"Title:\s+Sdk Title\n", info);
			Assert.Matches(@"Author:\s+Sdk Author\n", info);
			Assert.Matches(@"Keywords:\s+RawKeywords\n", info);
			Assert.Matches(@"Drawing:\s+A-101\n", info);
			Assert.Matches(@"\n\s+1\s+Annotation\s+http://example.com/sdk-link\n", Support.Run("pdfinfo", "-url \"" + pdf + "\""));
			Assert.Matches(@"1 embedded files\n1: SECONDPAGE.ps\n", Support.Run("pdfdetach", "-list \"" + pdf + "\""));
			// The text of each page, the annotations' appearances included.
			string[] text = Support.Run("pdftotext", "\"" + pdf + "\" -").Split('\f');
			// Each form feed ends a page, so text[0] holds page 1's words, including the
			// annotation's DRAWNTEXT.
			Assert.Equal(new[] { "DRAWNTEXT", "FIRSTPAGE" }, Words(text[0]));
			Assert.Equal(new[] { "SECONDPAGE", "STAMPTEXT" }, Words(text[1]));
		}

		[Fact]
		public void A_missing_attachment_an_empty_document_and_a_blank_or_unwritable_target_are_refused()
		{
			// An empty PubDoc returns NoPsFiles rather than writing a file.
			Assert.Equal(pbSaveAsResultEnu.NoPsFiles, new PubDoc().SaveAs(0, 0, Path.Combine(m_sTemp, "empty.pdf"), m_sApp));
			PubDoc doc = new PubDoc();
			doc.AddPage(Page("PAGE"), new JobOpts(), 0);
			Assert.False(doc.AddFileAttach(0, 20, 20, Path.Combine(m_sTemp, "none.txt")));
			// A name of only white space counts as blank.
			Assert.Equal(pbSaveAsResultEnu.BlankTargetFileName, doc.SaveAs(0, 0, " ", m_sApp));
			// A folder stands where the file should go: the converter fails and says why.
			string target = Directory.CreateDirectory(Path.Combine(m_sTemp, "taken.pdf")).FullName;
			// Besides ConverterFailed, a non-empty ConverterErrorDescription must be left to
			// explain the failure.
			Assert.Equal(pbSaveAsResultEnu.ConverterFailed, doc.SaveAs(0, 0, target, m_sApp));
			Assert.NotEqual("", doc.ConverterErrorDescription);
		}
	}
}
