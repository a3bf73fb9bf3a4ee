/*
 * Drives the batch options dialog and the BluePrint runs through the base class's OnForm hook:
 * each test points OnForm at code that fills in and clicks the modal form, then calls the batch
 * method that shows it. Option values are read and written by reflection on the dialog's private
 * fields, so the names in CHECKS and COMBOS must match that dialog's fields. After each BluePrint
 * run the tests check the events raised, the queue states, the output folder and that the plug-in
 * is back in normal mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.Batch;
using Xunit;

namespace Mirilix.Batch.Tests
{
	/// <summary>
	/// The batch options (SettingsForm) and BluePrint.PDF; modal dialogs are driven from the timer.
	/// </summary>
	public class DialogTests : BatchTestBase
	{
		/// <summary>
		/// Holds the BluePrint OutputFolder value: the OK test reads it back, and the queue test
		/// writes it so that BatchBluePrint has a folder without any OnForm set.
		/// </summary>
		const string BLUEPRINT_KEY = @"Software\Mirilix Software\Pushbutton PDF\BluePrint";
		static readonly string[] CHECKS = { "checkZip", "checkDebug", "checkIncremental", "checkGallery" };
		static readonly string[] COMBOS = { "comboDisplaySize", "comboJpegQuality" };

		/// <summary>Each option of the form turned to another value: checks flipped, combos one on.</summary>
		static string Change(Form pForm)
		{
			foreach (string name in CHECKS)
				Field<CheckBox>(pForm, name).Checked ^= true;
			foreach (string name in COMBOS)
			{
				ComboBox combo = Field<ComboBox>(pForm, name);
				// Moves each combo to the next item and wraps from the last one to 0. For example,
				// with 3 items index 2 becomes 0, and an unselected combo (-1) becomes 0, so every
				// combo always differs from before.
				combo.SelectedIndex = (combo.SelectedIndex + 1) % combo.Items.Count;
			}
			return Options(pForm);
		}

		static string Options(Form pForm)
		{
			// Checks come first, then combo indices, in a fixed order, for example
			// "True,False,True,False,1,0". Two snapshots compare equal only when every option
			// matches.
			return string.Join(",", CHECKS.Select(n => Field<CheckBox>(pForm, n).Checked.ToString())
				.Concat(COMBOS.Select(n => Field<ComboBox>(pForm, n).SelectedIndex.ToString())));
		}

		[Fact]
		public void TheOptionsSavedWithOkAreLoadedAgainAndCancelSavesNothing()
		{
			string saved = null, shown = null;
			// First run: every option is changed and OK is pressed, and the values that should be
			// stored are kept.
			OnForm = form => { saved = Change(form); ButtonOf(form, "OK").PerformClick(); return true; };
			Assert.True(Batch.ShowOptions(0));
			// Second run: the form is read as it opens, before anything is changed. Cancel must
			// then store nothing, which the fresh form below checks.
			OnForm = form => { shown = Options(form); Change(form); ButtonOf(form, "Cancel").PerformClick(); return true; };
			Assert.False(Batch.ShowOptions(0));

			Assert.Equal(saved, shown);
			// A new SettingsForm, created through its nonpublic constructor, loads the stored
			// prefs and then updates its controls. Its options must therefore equal the ones saved
			// with OK, not the ones changed before Cancel.
			using (Form form = (Form)Activator.CreateInstance(typeof(PushbuttonPub).Assembly.GetType("SettingsForm"), true))
			{
				form.GetType().GetMethod("LoadPrefs").Invoke(form, null);
				form.GetType().GetMethod("UpdateControls").Invoke(form, null);
				Assert.Equal(saved, Options(form));
			}
		}

		[Fact]
		public void BluePrintPDFStopsAtTheLicenceAndEndsInNormalMode()
		{
			string output = Path.Combine(m_sTemp, "out");
			Plugin.OpenDoc(Drawing("a"));
			OnForm = form => {
				Field<TextBox>(form, "textFolder").Text = output;
				ButtonOf(form, "OK").PerformClick();
				return true;
			};

			Plugin.BluePrintPDF(0, 102);

			// The licence refuses the save, so no PDF is written. The BluePrint.xml is still made
			// in the chosen folder, and the batch events still come as a begin and end pair.
			Assert.Empty(Pdfs());
			Assert.True(File.Exists(Path.Combine(output, "BluePrint.xml")));
			Assert.Equal(new object[] { "batch begin", "batch end" }, m_oEvents.ToArray());
			Assert.Equal(epbPluginMode.NORMAL, Plugin.PluginMode);
			Assert.Equal(output, Registry.CurrentUser.OpenSubKey(BLUEPRINT_KEY).GetValue("OutputFolder"));	// OK saved the options
			string log;
			// FileShare.ReadWrite lets the read succeed while another handle still holds the log
			// open for writing.
			using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(Path.GetTempPath(), "PbPdfAcad16.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				log = reader.ReadToEnd();
			// Only the part after the last ConvertToPDF entry is searched, so lines left by
			// earlier runs cannot satisfy the check.
			Assert.Contains("> StartAutoCADProccess", log.Substring(log.LastIndexOf("ZenroRel.AcadPlugin.ConvertToPDF")));	// the refused run is handed back
		}

		[Fact]
		public void BatchBluePrintRunsTheQueueIntoTheOutputFolderAndStopsAtTheLicence()
		{
			string output = Path.Combine(m_sTemp, "out"), a = Drawing("a");
			SetValue(Registry.CurrentUser, BLUEPRINT_KEY, "OutputFolder", output);
			BatchCommand[] q = Queue(1, a);

			Assert.False(Batch.BatchBluePrint(null, false));

			// The fifth command, SaveAs_End, is the one in Error because the save is refused. The
			// close after it still finishes.
			Assert.Equal("Finished,Finished,Finished,Finished,Error,Finished", States(q));
			// q[2] is the SaveAs_Begin: its target is moved from beside the drawing into the
			// output folder.
			Assert.Equal(Path.Combine(output, "a.pdf"), q[2].FileName);
			Assert.Empty(Pdfs());
			Assert.Contains("<FileName>a.pdf</FileName>", File.ReadAllText(Path.Combine(output, "BluePrint.xml")));
			// No save end event appears, in line with the SaveAs_End in Error.
			Assert.Equal(new object[] { "batch begin", "save begin a.pdf", "doc save a.dwd", "batch end" }, m_oEvents.ToArray());
			Assert.Equal(epbPluginMode.NORMAL, Plugin.PluginMode);
		}

		[Fact]
		public void BatchBluePrintRunsNothingWhenTheOptionsAreCancelledOrTheOutputFolderCannotBeMade()
		{
			string a = Drawing("a");
			BatchCommand open = Batch.OpenDoc(a);
			OnForm = form => { ButtonOf(form, "Cancel").PerformClick(); return true; };
			Assert.False(Batch.BatchBluePrint(null, true));

			// OutputFolder names the drawing file itself, so no folder can be made there.
			SetValue(Registry.CurrentUser, BLUEPRINT_KEY, "OutputFolder", a);	// a file, not a folder
			Assert.False(Batch.BatchBluePrint(null, false));

			// The open command queued before both calls is still Idle, so neither call ran the
			// queue.
			Assert.Equal("Idle", open.StateString());
			Assert.Equal(epbPluginMode.NORMAL, Plugin.PluginMode);
		}
	}
}
