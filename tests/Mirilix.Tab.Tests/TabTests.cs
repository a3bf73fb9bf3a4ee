/*
 * Runs the two AutoCAD tabs as GUITap loads them from the registry, inside the all-tabs dialog or
 * the single-tab dialog over the shared Host. Each test hands Host.Drive a list of steps; a step
 * looks up the newest visible dialog, works its controls and clicks OK or Cancel, and values it
 * captures are asserted once Drive returns. The Host is built once for the whole collection, so
 * these tests share its drawing, its settings and its registry keys.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Xunit;

namespace Mirilix.Tab.Tests
{
	/// <summary>
	/// The two tabs as GUITap loads them from their registration, in the settings dialog over the
	/// AutoCAD plug-in and its stand-in.
	/// </summary>
	[Collection("Host")]
	public class TabTests
	{
		/// <summary>
		/// The same Host instance serves every test in the collection.
		/// </summary>
		readonly Host m_oHost;

		public TabTests(Host pHost)
		{
			m_oHost = pHost;
		}

		void ShowAllTabs(params Action[] pSteps)
		{
			Host.Drive(() => m_oHost.Pub.GUI.ShowAllTabs(0, 0), pSteps);
		}

		/// <summary>The tab of type T in the open settings dialog, its page selected.</summary>
		static T Tab<T>() where T : ATabin
		{
			// Each tab page is expected to hold the tab as its first control.
			TabControl tabs = Host.Open<TabsDialog>().tabControl;
			foreach (TabPage page in tabs.TabPages)
				if (page.Controls[0] is T)
				{
					// The page is selected so the tab is the one on show when later steps use its
					// controls.
					tabs.SelectedTab = page;
					return (T)page.Controls[0];
				}
			throw new InvalidOperationException(typeof(T).Name + " is not in the dialog");
		}

		/// <summary>The control of that name in the dialog opened last.</summary>
		static T C<T>(string pName) where T : Control
		{
			// Looks in whichever visible form opened last, so after a child dialog opens the
			// lookup moves to it.
			return Host.Find<T>(Host.Open<Form>(), pName);
		}

		static void Ok()
		{
			Host.Open<TabsDialog>().okButton.PerformClick();
		}

		static void Cancel()
		{
			Host.Open<TabsDialog>().cancelButton.PerformClick();
		}

		[Fact]
		public void ConversionSettingsTab_OkSavesTheSettingsAndCancelRestoresThem()
		{
			// The same settings object is read after the dialog closes, so it shows what OK saved.
			AConversionSettings settings = m_oHost.Pub.Plugin.GlobalConversionSettings;
			string dpi = null;
			ShowAllTabs(
				() => { Tab<AcadConversionSettingsTab>(); C<CheckBox>("checkBoxTransferBlockAttributeData").Checked = true; },
				() => {
					// The block attribute reminder: No stops it for good
					foreach (Control button in Host.Open<Form>().Controls)
						if (button is Button && button.Text.Replace("&", "") == "No")
							((Button)button).PerformClick();
				},
				() => {
					C<RadioButton>("radioButtonAllLayoutTabs").PerformClick();
					C<CheckBox>("checkBoxText").Checked = true;
					C<CheckBox>("checkBoxViewports").Checked = true;
					C<CheckBox>("checkBoxBlocksAndXRefs").Checked = false;
					C<RadioButton>("radioButtonDraft").PerformClick();
					// The value is read back as shown rather than fixed, so the test holds for any
					// resolution list that has at least three entries.
					ComboBox resolutions = C<ComboBox>("comboBoxRasterImageQuality");
					resolutions.SelectedIndex = 2;
					dpi = resolutions.Text;
					Ok();
				});

			// Reload reads back what OK stored instead of trusting values still in memory.
			settings.Reload();
			// "0" records the No answer to the block attribute reminder.
			Assert.Equal("0", (string)Registry.CurrentUser.OpenSubKey(Host.PB_KEY + @"\AutoCAD").GetValue("BlockAttribRemindAgain"));
			// WhatToPlot 1 comes from All layout tabs; TransferAttributes is true from the block
			// attribute check box and LineQuality is true from Draft.
			Assert.Equal(new object[] { 1, true, true, false, true, true, dpi },
				new object[] { settings.GetInt("WhatToPlot"), settings.GetBool("TransferTextHlinks"), settings.GetBool("TransferVPortHlinks"),
					settings.GetBool("TransferBlockHlinks"), settings.GetBool("TransferAttributes"), settings.GetBool("LineQuality"), settings.GetString("ImageResDPI") });

			// Shown again as saved, alone (its caption is AutoCAD); the Advanced button puts Print
			// into the settings, Cancel takes it back
			bool allLayouts = false, draft = false;
			string shownDpi = null;
			// The second argument picks the tab by caption, which for the conversion tab is
			// "AutoCAD".
			Host.Drive(() => m_oHost.Pub.GUI.ShowSingleTab(0, "AutoCAD", 0),
				() => {
					allLayouts = C<RadioButton>("radioButtonAllLayoutTabs").Checked;
					draft = C<RadioButton>("radioButtonDraft").Checked;
					shownDpi = C<ComboBox>("comboBoxRasterImageQuality").Text;
					C<RadioButton>("radioButtonPrint").PerformClick();
					// Print is chosen before Advanced opens, and the next steps show the settings
					// already holding LineQuality false while the dialog is still open.
					C<Button>("buttonLineMergeAdvanced").PerformClick();
				},
				() => Host.Open<AdvancedSettingsForm>().DialogResult = DialogResult.Cancel,
				() => {
					// Cancelling the advanced form leaves Print in the settings until the tab
					// itself is cancelled.
					Assert.False(settings.GetBool("LineQuality"));
					Host.Open<SingleTabDialog>().cancelButton.PerformClick();
				});

			Assert.True(allLayouts && draft);
			Assert.Equal(dpi, shownDpi);
			// Cancel on the single tab brings LineQuality back to its saved value.
			Assert.True(settings.GetBool("LineQuality"));
		}

		[Fact]
		public void PageSetupTab_KeepsACustomSetupInTheDrawingWithOffsetsInTheUnitsChosen()
		{
			Media a3 = null;
			string[] offsets = null;
			ShowAllTabs(() => {
				Tab<AcadPageSetupTab>();
				C<ComboBox>("comboBoxPageSetupSelect").SelectedIndex = 1;
				// Offsets typed in inches are converted when the unit changes: 0.5 in × 25.4 =
				// 12.7 mm and 0.25 in × 25.4 = 6.35 mm.
				C<ComboBox>("comboBoxUnits").SelectedIndex = 0;
				C<TextBox>("textBoxCenterThePlotX").Text = 0.5.ToString();
				C<TextBox>("textBoxCenterThePlotY").Text = 0.25.ToString();
				C<ComboBox>("comboBoxUnits").SelectedIndex = 1;
				offsets = new string[] { C<TextBox>("textBoxCenterThePlotX").Text, C<TextBox>("textBoxCenterThePlotY").Text };
				ComboBox papers = C<ComboBox>("comboBoxPaperSize");
				// A landscape A3 entry is picked, the one wider than it is tall, which later shows
				// the landscape option as checked.
				foreach (Media media in papers.Items)
					if (media.MediaName.StartsWith("ISO_A3") && media.Width > media.Height)
						papers.SelectedItem = a3 = media;
				C<RadioButton>("radioButtonExtents").PerformClick();
				C<CheckBox>("checkBoxHideObjects").Checked = true;
				C<ComboBox>("comboBoxPlotScale").SelectedIndex = 0;
				C<TextBox>("textBoxScaleDenom").Text = "50";
				Ok();
			});

			// The converted offsets appear with two decimals in the current culture.
			Assert.Equal(new string[] { 12.7.ToString("0.00"), 6.35.ToString("0.00") }, offsets);
			ANativeDoc doc = m_oHost.Pub.Plugin.GetActiveDoc();
			// Index 1 of the setup list is kept in the drawing's native data under PltSel.
			Assert.Equal("1", doc.GetNativeData("PltSel")[0]);

			// Read back from the drawing when the dialog opens again
			object[] shown = null;
			ShowAllTabs(() => {
				Tab<AcadPageSetupTab>();
				shown = new object[] { C<ComboBox>("comboBoxPageSetupSelect").SelectedIndex, C<ComboBox>("comboBoxUnits").Text,
					C<TextBox>("textBoxCenterThePlotX").Text, C<TextBox>("textBoxCenterThePlotY").Text, C<ComboBox>("comboBoxPaperSize").SelectedItem,
					C<RadioButton>("radioButtonLandscape").Checked, C<RadioButton>("radioButtonExtents").Checked, C<CheckBox>("checkBoxHideObjects").Checked,
					C<ComboBox>("comboBoxPlotScale").SelectedIndex, C<TextBox>("textBoxScaleDenom").Text };
				// Cancel, so reading the values writes nothing back.
				Cancel();
			});
			Assert.Equal(new object[] { 1, "Millimeters", offsets[0], offsets[1], a3, true, true, true, 0, "50" }, shown);
			// The drawing keeps the origin in millimetres, checked to six decimal places.
			Assert.Equal(12.7, doc.PageSetup.GetDouble("PlotOriginX"), 6);
		}

		[Fact]
		public void PageSetupTab_TakesAWindowPickedInTheDrawingIntoTheGlobalSetup()
		{
			TextReader console = Console.In;
			Console.SetIn(new StringReader("300,200\n10,20\n"));
			bool window = false;
			try
			{
				ShowAllTabs(
					() => {
						Tab<AcadPageSetupTab>();
						// Index 2 chooses the global setup, which is kept in the user's registry
						// rather than in the drawing.
						C<ComboBox>("comboBoxPageSetupSelect").SelectedIndex = 2;
						// Edits before the pick outlive the dialog's closing for it
						C<ComboBox>("comboBoxUnits").SelectedIndex = 1;
						// The next step finds its controls in the dialog shown again after the
						// pick.
						C<Button>("buttonWindow").PerformClick();
					},
					() => {
						window = C<RadioButton>("radioButtonWindow").Checked;
						Ok();
					});
			}
			finally
			{
				// Restored in finally, so later tests get the real console input even if a step
				// failed.
				Console.SetIn(console);
			}

			Assert.True(window);
			Assert.Equal("2", m_oHost.Pub.Plugin.GetActiveDoc().GetNativeData("PltSel")[0]);
			RegistryKey key = Registry.CurrentUser.OpenSubKey(Host.PB_KEY + @"\AutoCAD");
			// The corners come out ordered, lower left 10,20 and upper right 300,200, whatever
			// order they were picked in; PaperUnits "1" is the unit chosen before the pick.
			Assert.Equal(new object[] { "4", "10", "20", "300", "200", "1" },
				Array.ConvertAll(new string[] { "PlotType", "WinLowerLeftX", "WinLowerLeftY", "WinUpperRightX", "WinUpperRightY", "PaperUnits" }, key.GetValue));
		}
	}
}
