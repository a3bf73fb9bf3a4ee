/*
 * Runs queues of batch commands through ProcessCommands and checks each command's end state, the
 * plug-in events, the PDFs written and the plug-in mode afterwards. Commands join the queue as
 * they are created through Batch, and the next ProcessCommands call runs them in that order; the
 * base class's Queue builds the usual six for one drawing. One test reacts to the save begin event
 * by clicking Cancel in the progress window; the others leave forms to the base class's timer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.SDK.Batch;
using Xunit;

namespace Mirilix.Batch.Tests
{
	/// <summary>
	/// ProcessCommands through the AutoCAD plug-in: the queue's end states, its error paths, the
	/// progress window's Cancel, the open documents, the page setup switch.
	/// </summary>
	public class QueueTests : BatchTestBase
	{
		[Fact]
		public void TwoDrawingsAreOpenedAuditedPlottedAndClosedAndEachSaveIsRefusedByTheLicence()
		{
			string a = Drawing("a"), b = Drawing("b");
			BatchCommand[] qa = Queue(1, a), qb = Queue(2, b);

			// With false no progress window is involved; the Cancel test passes true and finds a
			// form titled Batch while the run is going on.
			Batch.ProcessCommands(0, false, 102);

			string done = "Finished,Finished,Finished,Finished,Error,Finished";
			Assert.Equal(done, States(qa));
			Assert.Equal(done, States(qb));
			Assert.Empty(Pdfs());
			// Events come drawing by drawing: a's save begin and doc save come before b's. No save
			// end is raised, because each SaveAs_End ends in Error.
			Assert.Equal(new object[] { "batch begin", "save begin a.pdf", "doc save a.dwd", "save begin b.pdf", "doc save b.dwd", "batch end" }, m_oEvents.ToArray());
			Assert.Equal(epbPluginMode.NORMAL, Plugin.PluginMode);
		}

		[Fact]
		public void AMissingDrawingEndsInErrorAndTheRestRuns()
		{
			string missing = Path.Combine(m_sTemp, "missing.dwd"), b = Drawing("b");
			// Every command on the missing file ends in Error, while b's commands in the same run
			// still finish.
			BatchCommand[] qm = { Batch.OpenDoc(missing), Batch.AuditDoc(missing, false), Batch.CloseDoc(missing, false) };
			BatchCommand[] qb = { Batch.OpenDoc(b), Batch.AuditDoc(b, false), Batch.CloseDoc(b, false) };

			Batch.ProcessCommands(0, false, 102);

			Assert.Equal("Error,Error,Error", States(qm));
			Assert.Equal("Finished,Finished,Finished", States(qb));
		}

		[Fact]
		public void APlotOrSaveOutsideItsBracketOrWithAnUnknownPageSetupFailsAndTheLayoutIsPutBack()
		{
			string a = Drawing("a");
			BatchCommand open = Batch.OpenDoc(a);
			// Of these four, only the SaveAs_Begin finishes: ID 7 has no bracket, the SaveAs_End
			// has none open, and the last plot names a page setup the drawing lacks.
			BatchCommand[] failing = {
				Batch.PlotDoc(7, a, "First", null, null),			// no SaveAs_Begin with ID 7
				Batch.SaveAs_End(),									// no bracket open
				Batch.SaveAs_Begin(1, Path.Combine(m_sTemp, "a.pdf")),
				Batch.PlotDoc(1, a, "First", "NoSuchSetup", null) };

			Batch.ProcessCommands(0, false, 102);

			Assert.Equal("Finished", open.StateString());
			Assert.Equal("Error,Error,Finished,Error", States(failing));
			// The drawing was written with Second active. After the failed plot on First, Second
			// is active again.
			Assert.Equal("Second", ((ANativeDoc)Batch.GetOpenDoc(a)).CurrentSheetName);
		}

		[Fact]
		public void CancelInTheProgressWindowCancelsTheCommandsNotYetRun()
		{
			string a = Drawing("a");
			BatchCommand[] q = Queue(1, a);
			// Cancel is clicked inside the save begin handler, after SaveAs_Begin has finished.
			// The plot, SaveAs_End and close that follow become Cancelled.
			Plugin.OnSaveAsBegin += delegate {
				Form progress = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Batch");
				ButtonOf(progress, "Cancel").PerformClick();
			};

			Batch.ProcessCommands(0, true, 102);

			Assert.Equal("Finished,Finished,Finished,Cancelled,Cancelled,Cancelled", States(q));
			// By the end of the run the progress window is gone, and batch end is still the last
			// event raised.
			Assert.Empty(Application.OpenForms.Cast<Form>());
			Assert.Equal("batch end", m_oEvents[m_oEvents.Count - 1]);
			Assert.Equal(epbPluginMode.NORMAL, Plugin.PluginMode);
		}

		[Fact]
		public void CheckOpenDocKnowsTheDrawingsTheBatchOrTheHostOpenedUntilTheyAreClosed()
		{
			string a = Drawing("a"), b = Drawing("b");
			Batch.OpenDoc(a);
			Batch.ProcessCommands(0, false, 102);
			Assert.True(Batch.CheckOpenDoc(a));
			Assert.False(Batch.CheckOpenDoc(b));

			Plugin.OpenDoc(b);		// as the host opens it
			Assert.True(Batch.CheckOpenDoc(b));

			// a second run takes only the new commands: the open is not repeated
			Batch.CloseDoc(a, false);
			Batch.CloseDoc(b, false);
			// Only the two new closes run here. a, opened by the first run, and b, opened by the
			// host, are both unknown afterwards.
			Batch.ProcessCommands(0, false, 102);
			Assert.False(Batch.CheckOpenDoc(a));
			Assert.False(Batch.CheckOpenDoc(b));
		}

		[Fact]
		public void PageSetupSwitchHandsBackThePreviousValuesAndPageSetupRestoreGoesBackToThem()
		{
			ANativeDoc doc = Plugin.OpenDoc(Drawing("a"));
			APageSetup setup = doc.PageSetup;
			string oldScale = setup.GetString("ScaleDenom");
			string type = "pbCustomPageSetup";
			string[] custom = { "ScaleDenom=48" };

			// Returns 0 and hands back, through the ref arguments, what it replaced: the type
			// pbNativePageSetup and ScaleDenom's earlier value. With them a caller can switch back
			// again.
			Assert.Equal(0, Batch.PageSetupSwitch(doc, "First", ref type, ref custom, false));
			Assert.Equal("First", doc.CurrentSheetName);
			Assert.Equal(pbPageSetupTypeEnu.pbCustomPageSetup, setup.PageSetupType);
			Assert.Equal(48, setup.GetDouble("ScaleDenom"));
			Assert.Equal("pbNativePageSetup", type);
			Assert.Equal(new string[] { "ScaleDenom=" + oldScale }, custom);

			// Restore puts back the active layout, the page setup type and the scale. A second
			// call returns false because no switch is left to undo.
			Assert.True(Batch.PageSetupRestore());
			Assert.Equal("Second", doc.CurrentSheetName);
			Assert.Equal(pbPageSetupTypeEnu.pbNativePageSetup, setup.PageSetupType);
			Assert.Equal(oldScale, setup.GetString("ScaleDenom"));
			Assert.False(Batch.PageSetupRestore());		// nothing left to undo
		}
	}
}
