/*
 * Shows and edits the active document's page setup: paper size and orientation, plot style table,
 * plot area, scale, offset and plot options. LoadSettings takes the document's page setup object
 * and its media list and selects the stored page setup mode. HandleSettings then copies the stored
 * values into the controls, and HandlePageSetupSelection decides which controls are enabled.
 * Control events call small Enable and Set helpers that change the UI and also write some values
 * straight back to the page setup. SaveSettings writes the rest on OK or before a window pick, and
 * Cancel asks the page setup to restore. The m_updating flag marks changes made by code, so
 * selection handlers can tell them apart from user input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static Mirilix.SDK.Units;
using Mirilix.SDK;
using Mirilix.Utilities;

namespace Mirilix.Tab
{
	public class AcadPageSetupTab : Mirilix.SDK.ATabin
	{

		#region Member Variables

		System.Windows.Forms.Label labelUnits;
		System.Windows.Forms.GroupBox groupBoxPaperSizeAndOrientation;
		System.Windows.Forms.ComboBox comboBoxPaperSize;
		System.Windows.Forms.RadioButton radioButtonPortrait;
		System.Windows.Forms.RadioButton radioButtonLandscape;
		System.Windows.Forms.Label labelPaperSize;
		System.Windows.Forms.GroupBox groupBoxPlotStyleTable;
		System.Windows.Forms.Label labelPlotStyleName;
		System.Windows.Forms.GroupBox groupBoxPlotArea;
		System.Windows.Forms.RadioButton radioButtonWindow;
		System.Windows.Forms.RadioButton radioButtonView;
		System.Windows.Forms.RadioButton radioButtonDisplay;
		System.Windows.Forms.RadioButton radioButtonExtents;
		System.Windows.Forms.RadioButton radioButtonLayout;
		System.Windows.Forms.Button buttonWindow;
		System.Windows.Forms.GroupBox groupBoxPlotScale;
		System.Windows.Forms.CheckBox checkBoxScaleLineweights;
		System.Windows.Forms.Label labelDrawingUnits;
		System.Windows.Forms.Label labelPlotScaleCustom;
		System.Windows.Forms.Label labelPlotScaleScale;
		System.Windows.Forms.GroupBox groupBoxPlotOffset;
		System.Windows.Forms.Label labelCenterThePlotY;
		System.Windows.Forms.Label labelCenterThePlotX;
		System.Windows.Forms.CheckBox checkBoxCenterThePlot;
		System.Windows.Forms.GroupBox groupBoxPlotOptions;
		System.Windows.Forms.CheckBox checkBoxHideObjects;
		System.Windows.Forms.CheckBox checkBoxPlotPaperspaceLast;
		System.Windows.Forms.CheckBox checkBoxPlotWithPlotStyles;
		System.Windows.Forms.CheckBox checkBoxPlotObjectLineweights;
		System.Windows.Forms.ComboBox comboBoxUnits;
		System.Windows.Forms.ComboBox comboBoxPenAssignments;
		System.Windows.Forms.ComboBox comboBoxView;
		System.Windows.Forms.ComboBox comboBoxPlotScale;
		System.Windows.Forms.TextBox textBoxScaleDenom;
		System.Windows.Forms.Label labelPlotScaleUnit;
		System.Windows.Forms.TextBox textBoxScaleNumer;
		System.Windows.Forms.Label labelCenterThePlotUnitsX;
		System.Windows.Forms.Label labelCenterThePlotUnitsY;
		System.Windows.Forms.TextBox textBoxCenterThePlotY;
		System.Windows.Forms.TextBox textBoxCenterThePlotX;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Page setup of the active document, taken in LoadSettings. It is null until then, which
		/// is why HandleSettings and HandlePageSetupSelection return early when it is missing.
		/// </summary>
		APageSetup pageSetup;
		/// <summary>
		/// Media list read from the page setup under "Medias". Only entries whose Display flag is
		/// set reach the paper size list.
		/// </summary>
		System.Collections.ArrayList medias;

		/// <summary>
		/// Corners of the plot window: lower left (posX1, posY1) and upper right (posX2, posY2),
		/// set by OnGetRectangle or loaded from the setup. Equal X values or equal Y values mean
		/// there is no usable rectangle, and the Window option is then disabled.
		/// </summary>
		private double posX1 = 0;

		private double posY1 = 0;

		private double posX2 = 0;

		private double posY2 = 0;

		private System.Windows.Forms.ComboBox comboBoxPageSetupSelect;
		private System.Windows.Forms.Label labelPageSetupSelect;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// True while code, not the user, sets control values. While it is set,
		/// comboBoxView_SelectedIndexChanged leaves the View option alone, and
		/// comboBoxPageSetupSelect_SelectedIndexChanged reads index 1 as "load the document's
		/// custom setup".
		/// </summary>
		private bool m_updating = false;
		/// <summary>
		/// Unit passed to ConvertFromBaseUnit when the offset boxes are stored. It starts as
		/// millimetres and nothing in this class changes it.
		/// </summary>
		private BbUnits m_iCurrentUnits = BbUnits.mm;

		#endregion Member Variables

		#region Constructors

		/// <summary>
		/// Builds the controls. The window corners start equal, so HandlePageSetupSelection keeps
		/// the Window option disabled until a rectangle with distinct corners arrives.
		/// </summary>
		public AcadPageSetupTab() {
			InitializeComponent();

			HelpContextID = 50;

			// Can't set the window until pointer callback is called
			posX1 = 0;
			posY1 = 0;
			posX2 = 0;
			posY2 = 0;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Disposes the designer container, which owns the tooltip, only on explicit disposal. The
		/// base class then releases the rest.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Writes the controls into the page setup and then asks the active document's page setup
		/// to apply itself. SaveSettings must run first, or Update would see the old values.
		/// </summary>
		public override void OnOk(System.Object sender, System.EventArgs e) {
			SaveSettings();
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			doc.PageSetup.Update(doc);
		}

		/// <summary>
		/// Discards edits by asking the page setup to restore. Helpers such as EnablePointer,
		/// EnableScale and SetPageOffsetTextBoxes write values into the setup while the tab is
		/// open, so this matters even when SaveSettings never ran.
		/// </summary>
		public override void OnCancel(System.Object sender, System.EventArgs e) {
			pageSetup.Restore();
		}

		/// <summary>
		/// Receives the corners of a picked window. Only a rectangle with nonzero width and height
		/// enables and selects the Window option. A flat pick, for example x1 = x2 = 5, is still
		/// kept in the fields but changes no control.
		/// </summary>
		public override void OnGetRectangle(double x1, double y1, double x2, double y2) {
			posX1 = x1;
			posY1 = y1;
			posX2 = x2;
			posY2 = y2;

			if ((posX1 != posX2) && (posY1 != posY2)) {
				radioButtonWindow.Enabled = true;
				radioButtonWindow.Checked = true;
			}
		}

		/// <summary>
		/// Relabels the unit captions and reconverts the offset and scale numerator text with
		/// ConvertFromBaseUnit. SetMediaUnits then reformats those boxes and stores them. The
		/// denominator box is not converted.
		/// </summary>
		public override void OnUnitsChanged(Mirilix.SDK.Units.BbUnits pNewUnit) {
			// Update all unit labels and fields
			labelPlotScaleUnit.Text = m_oUnits.UnitText(pNewUnit);
			labelCenterThePlotUnitsX.Text = m_oUnits.UnitText(pNewUnit);
			labelCenterThePlotUnitsY.Text = m_oUnits.UnitText(pNewUnit);
			textBoxCenterThePlotX.Text = m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotX.Text, pNewUnit);
			textBoxCenterThePlotY.Text = m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotY.Text, pNewUnit);
			textBoxScaleNumer.Text = m_oUnits.ConvertFromBaseUnit(textBoxScaleNumer.Text, pNewUnit);

			// Set the unit type for all media sizes
			SetMediaUnits(pNewUnit);
		}

		/// <summary>
		/// Decides which controls are enabled. Index 0 of the page setup selector disables every
		/// direct child of the tab, so each group box is disabled along with its contents; only the
		/// selector itself is turned back on. The helpers that follow then work out each dependent
		/// control's state, so they must run after the blanket change.
		/// </summary>
		private void HandlePageSetupSelection() {
			if (pageSetup == null)
				// Not ready yet
				return;

			bool bEnable = comboBoxPageSetupSelect.SelectedIndex > 0;
			foreach (Control c in Controls) {
				c.Enabled = bEnable;
			}

			comboBoxPageSetupSelect.Enabled = true;

			// The window button should not be enabled if the rectangle hasn't been set
			if ((posX1 == posX2) || (posY1 == posY2)) {
				radioButtonWindow.Enabled = false;
			}

			EnableCenterThePlot();

			EnablePointer();

			EnableScale();

			EnablePlotObjectLineweights();

			// The view list and the View option are usable only when views exist and the selector
			// is not on index 2. For example, with three views and index 1 both are enabled; with
			// index 2 both are disabled.
			bool bUseViews = comboBoxView.Items.Count != 0 && !(comboBoxPageSetupSelect.SelectedIndex == 2);
			comboBoxView.Enabled = bUseViews; // Settings file doesn't get updated until save, and both fields are only enabled when there is at least one layout view
			radioButtonView.Enabled = bUseViews; // View radio option is disabled if for whatever reason source list is empty
			SetPageOffsetTextBoxes();
		}

		/// <summary>
		/// Keeps the offset boxes consistent with the Layout option and the center checkbox. Empty
		/// boxes are first filled from the stored PlotOriginX/Y using ConvertToBaseUnit from
		/// millimetres. A centred plot then empties them again, while an uncentred one has
		/// SetPageOffsetTextBoxes format and store them.
		/// </summary>
		private void EnableCenterThePlot() {
			// Can't center the plot in layout mode
			if (radioButtonLayout.Checked) {
				checkBoxCenterThePlot.Checked = false;
				checkBoxCenterThePlot.Enabled = false;
			}
			else {
				checkBoxCenterThePlot.Enabled = true;
			}

			// Fill an empty X offset with the stored paper offset
			if (textBoxCenterThePlotX.Text.Length == 0) {
				textBoxCenterThePlotX.Text = m_oUnits.ConvertToBaseUnit(pageSetup.GetString("PlotOriginX"), BbUnits.mm);
			}

			// Fill an empty Y offset with the stored paper offset
			if (textBoxCenterThePlotY.Text.Length == 0) {
				textBoxCenterThePlotY.Text = m_oUnits.ConvertToBaseUnit(pageSetup.GetString("PlotOriginY"), BbUnits.mm);
			}

			// Clear the text boxes if centered or refresh the values if not centered
			if (checkBoxCenterThePlot.Checked) {
				textBoxCenterThePlotX.Text = "";
				textBoxCenterThePlotY.Text = "";
			}
			else {
				SetPageOffsetTextBoxes();
			}

			// Offsets are inactive when centered
			textBoxCenterThePlotX.Enabled = !checkBoxCenterThePlot.Checked;
			textBoxCenterThePlotY.Enabled = !checkBoxCenterThePlot.Checked;
		}

		/// <summary>
		/// Runs on a center checkbox click and from HandlePageSetupSelection. When checked, any
		/// text still in the boxes is parsed and stored as PlotOriginX/Y in millimetres before the
		/// boxes are cleared, so the offset is kept while hidden. When unchecked, the stored values
		/// are read back, shown and reformatted.
		/// </summary>
		private void EnablePointer() {
			// When centered, set the paper offset to the saved value and clear text boxes
			if (checkBoxCenterThePlot.Checked) {
				// Set paper offset to saved paper offset
				if (textBoxCenterThePlotX.Text.Length > 0) {
					pageSetup.Set("PlotOriginX", m_oUnits.ConvertFromBaseUnit(double.Parse(textBoxCenterThePlotX.Text), BbUnits.mm));
				}
				if (textBoxCenterThePlotY.Text.Length > 0) {
					pageSetup.Set("PlotOriginY", m_oUnits.ConvertFromBaseUnit(double.Parse(textBoxCenterThePlotY.Text), BbUnits.mm));
				}

				// Prevent potential user confusion by clearing the text boxes
				textBoxCenterThePlotX.Text = "";
				textBoxCenterThePlotY.Text = "";

				textBoxCenterThePlotX.Enabled = false;
				textBoxCenterThePlotY.Enabled = false;
			}
			else {
				// Uncentered, replace value with saved paper offset
				textBoxCenterThePlotX.Text = m_oUnits.ConvertToBaseUnit(pageSetup.GetString("PlotOriginX"), BbUnits.mm);
				textBoxCenterThePlotY.Text = m_oUnits.ConvertToBaseUnit(pageSetup.GetString("PlotOriginY"), BbUnits.mm);

				// Reset the display units
				SetPageOffsetTextBoxes();

				textBoxCenterThePlotX.Enabled = true;
				textBoxCenterThePlotY.Enabled = true;
			}
		}

		/// <summary>
		/// Index 0 is Custom: the numerator and denominator boxes open and show the stored
		/// ScaleNumer and ScaleDenom. Any other scale first stores whatever numbers the boxes hold,
		/// then empties and locks them. If the numerator converts but the denominator does not,
		/// only the numerator is stored, and the failure is silently ignored.
		/// </summary>
		private void EnableScale() {
			if (comboBoxPlotScale.SelectedIndex == 0) {
				textBoxScaleNumer.Enabled = true;
				textBoxScaleDenom.Enabled = true;

				textBoxScaleNumer.Text = pageSetup.GetString("ScaleNumer");
				textBoxScaleDenom.Text = pageSetup.GetString("ScaleDenom");
			}
			else {
				try {
					pageSetup.Set("ScaleNumer", Convert.ToDouble(textBoxScaleNumer.Text));
					pageSetup.Set("ScaleDenom", Convert.ToDouble(textBoxScaleDenom.Text));
				}
				catch (Exception) {}

				textBoxScaleNumer.Enabled = false;
				textBoxScaleDenom.Enabled = false;

				textBoxScaleNumer.Text = "";
				textBoxScaleDenom.Text = "";
			}
		}

		/// <summary>
		/// Index 0 of the plot style list is also where HandleSettings falls back when the stored
		/// sheet is not found. Choosing it unchecks Plot with Plot Styles and updates the
		/// lineweights checkbox to match.
		/// </summary>
		private void EnableLineweights() {
			if (comboBoxPenAssignments.SelectedIndex == 0) {
				checkBoxPlotWithPlotStyles.Checked = false;
				EnablePlotObjectLineweights();
			}
		}

		/// <summary>
		/// Plot Object Lineweights can be edited only while Plot with Plot Styles is checked. Its
		/// checked state is kept either way.
		/// </summary>
		private void EnablePlotObjectLineweights() {
			if (checkBoxPlotWithPlotStyles.Checked) {
				checkBoxPlotObjectLineweights.Enabled = true;
			}
			else {
				checkBoxPlotObjectLineweights.Enabled = false;
			}
		}

		/// <summary>
		/// Copies the selected media into the orientation buttons and the units list. Wider than
		/// tall means landscape, so a square sheet shows as portrait. Units other than millimetres
		/// and inches leave the list untouched. Setting comboBoxUnits.Text can change its
		/// selection, which fires comboBoxUnits_SelectedIndexChanged and changes the shared unit.
		/// </summary>
		private void SetPaperInfo() {
			Media m = (Media)comboBoxPaperSize.Items[comboBoxPaperSize.SelectedIndex];

			if (m.Width > m.Height) {
				radioButtonLandscape.Checked = true;
			}
			else {
				radioButtonPortrait.Checked = true;
			}

			switch (m.Units) {
				case MediaUnits.Millimeters:
					comboBoxUnits.Text = "Millimeters";
					break;
				case MediaUnits.Inches: 
					comboBoxUnits.Text = "Inches";
					break;
			}
		}

		/// <summary>
		/// When the requested orientation differs from the selected media, selects the first media
		/// whose width and height are the swapped pair; for example, 210 x 297 becomes 297 x 210.
		/// The new selection fires SetPaperInfo, which sets the radio buttons from the new sheet.
		/// If no such media exists the selection stays, and a square media passes neither test.
		/// </summary>
		private void SetOrientation(bool pLandscape) {
			Media m = (Media)comboBoxPaperSize.Items[comboBoxPaperSize.SelectedIndex];

			if ((pLandscape && (m.Height > m.Width)) || (!pLandscape && (m.Width > m.Height))) {
				// Change the combobox selection to the rotated version of the paper
				foreach (Media media in comboBoxPaperSize.Items) {
					if ((media.Width == m.Height) && (media.Height == m.Width)) {
						comboBoxPaperSize.SelectedItem = media;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Binds the tab to the active document's page setup. The selector index is set under
		/// m_updating, so if the index changes, the selector's handler reinitializes index 1 from
		/// the document's custom setup rather than the defaults. HandleSettings then fills the
		/// controls whether or not that event fired, since setting an unchanged index raises no
		/// event.
		/// </summary>
		public override void LoadSettings() {
			pageSetup = m_oPlugin.GetActiveDoc().PageSetup;
						
			medias = (System.Collections.ArrayList)pageSetup.Get("Medias");
			m_updating = true;
			comboBoxPageSetupSelect.SelectedIndex = pageSetup.GetInt("UsePageSetup");
			m_updating = false;
			HandleSettings();
		}

		/// <summary>
		/// Fills the controls from pageSetup. The offset and scale boxes are emptied first, so the
		/// helpers that HandlePageSetupSelection calls refill them from the setup instead of
		/// converting or storing the previous values. The units follow PaperUnits and are set after
		/// the paper, whose selection sets them from the media's name.
		/// </summary>
		private void HandleSettings() {
			if (pageSetup == null)
				// Not ready yet
				return;

			// The flag stays set through the fills, so the view list's change handler does not
			// force the View option.
			m_updating = true;
			textBoxCenterThePlotX.Text = "";
			textBoxCenterThePlotY.Text = "";
			textBoxScaleNumer.Text = "";
			textBoxScaleDenom.Text = "";

			// Paper sizes: the displayed medias, the stored one selected, else the first
			comboBoxPaperSize.Items.Clear();
			if (medias != null) {
				foreach (Media m in medias) {
					if (m.Display) {
						comboBoxPaperSize.Items.Add(m);
						// Names are compared ignoring case. If several displayed medias match, the
						// last one is selected.
						if (String.Compare(m.MediaName, pageSetup.GetString("CanonicalMediaName"), true) == 0)
							comboBoxPaperSize.SelectedItem = m;
					}
				}
			}
			if (comboBoxPaperSize.SelectedIndex < 0 && comboBoxPaperSize.Items.Count > 0)
				comboBoxPaperSize.SelectedIndex = 0;
			comboBoxUnits.Text = m_oUnits.UnitText((BbUnits)pageSetup.GetInt("PaperUnits"));

			// Plot styles: an empty style sheet is the "None" entry
			string sStyleSheet = pageSetup.GetString("StyleSheet");
			comboBoxPenAssignments.Items.Clear();
			comboBoxPenAssignments.Items.AddRange(((System.Collections.ArrayList)pageSetup.Get("PlotStyles")).ToArray());
			// IndexOf returns -1 for an unknown sheet, and Math.Max turns that into item 0.
			comboBoxPenAssignments.SelectedIndex = Math.Max(0, comboBoxPenAssignments.Items.IndexOf(sStyleSheet == null || sStyleSheet.Length == 0 ? "None" : sStyleSheet));

			// Views and plot area (Display 0, Extents 1, View 3, Window 4; Layout and Limits
			// otherwise)
			comboBoxView.Items.Clear();
			comboBoxView.Items.AddRange(((System.Collections.ArrayList)pageSetup.Get("Views")).ToArray());
			// A stored view that is not in the list gives -1, which leaves no view selected.
			comboBoxView.SelectedIndex = comboBoxView.Items.IndexOf(pageSetup.GetString("ViewToPlot"));
			// Restoring the stored corners means a rectangle from an earlier pick can still enable
			// the Window option.
			posX1 = pageSetup.GetDouble("WinLowerLeftX");
			posY1 = pageSetup.GetDouble("WinLowerLeftY");
			posX2 = pageSetup.GetDouble("WinUpperRightX");
			posY2 = pageSetup.GetDouble("WinUpperRightY");
			switch (pageSetup.GetInt("PlotType")) {
				case 0: radioButtonDisplay.Checked = true; break;
				case 1: radioButtonExtents.Checked = true; break;
				case 3: radioButtonView.Checked = true; break;
				case 4: radioButtonWindow.Checked = true; break;
				default: radioButtonLayout.Checked = true; break;
			}

			// Scale: Custom is item 0, standard scales follow in their stored order
			comboBoxPlotScale.SelectedIndex = pageSetup.GetBool("UseStandardScale") ? pageSetup.GetInt("StandardScale") + 1 : 0;

			// Offset and options
			checkBoxCenterThePlot.Checked = pageSetup.GetBool("CenterPlot");
			checkBoxHideObjects.Checked = pageSetup.GetBool("PlotHidden");
			checkBoxPlotPaperspaceLast.Checked = pageSetup.GetBool("PlotViewportsFirst");
			checkBoxPlotWithPlotStyles.Checked = pageSetup.GetBool("PlotWithPlotStyles");
			checkBoxPlotObjectLineweights.Checked = pageSetup.GetBool("PlotWithLineWeights");
			checkBoxScaleLineweights.Checked = pageSetup.GetBool("ScaleLineWeights");
			m_updating = false;

			// Enable states are worked out only after m_updating is cleared and every value is in
			// place.
			HandlePageSetupSelection();
		}

		/// <summary>
		/// Copies the controls into the page setup. UsePageSetup is written in every mode; with
		/// index 0 the method returns right after it.
		/// </summary>
		public void SaveSettings() {
			PushbuttonPub.log.Log("Tab.AcadPageSetupTab.SaveSettings()", "Saving...");
			
			// Save stuff independant of Advanced Setting checkbox
			pageSetup.Set("UsePageSetup", comboBoxPageSetupSelect.SelectedIndex);

			// If default settings, nothing else needs to be saved
			if (comboBoxPageSetupSelect.SelectedIndex == 0) {
				return;
			}

			// Save all of the Page Setup dialogue options
			pageSetup.Set("PaperUnits", (int)m_oUnits.Unit);
			// Offsets are converted with m_iCurrentUnits. If the X conversion throws, the Y offset
			// is skipped too, but the rest of the save still runs.
			try {
				if (textBoxCenterThePlotX.Text.Length > 0) {
					pageSetup.Set("PlotOriginX", m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotX.Text, m_iCurrentUnits));
				}
				if (textBoxCenterThePlotY.Text.Length > 0) {
					pageSetup.Set("PlotOriginY", m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotY.Text, m_iCurrentUnits));
				}
			}
			catch (Exception) {}

			// Plot area
			if (radioButtonLayout.Checked) {
				switch( m_oPlugin.GetActiveDoc().CurrentPageType ) {
					case "PAPER": pageSetup.Set("PlotType", 5); break;
					case "MODEL": pageSetup.Set("PlotType", 2); break;
				}
			}
			// Radio buttons in one group box exclude each other, so at most one of these writes
			// happens. With none checked, PlotType keeps its stored value.
			if (radioButtonExtents.Checked) {
				pageSetup.Set("PlotType", 1);
			}
			if (radioButtonDisplay.Checked) {
				pageSetup.Set("PlotType", 0);
			}
			if (radioButtonView.Checked) {
				pageSetup.Set("PlotType", 3);
			}
			if (radioButtonWindow.Checked) {
				pageSetup.Set("PlotType", 4);
			}
			// The window corners are saved whatever plot type is chosen, so a later load can still
			// offer Window.
			pageSetup.Set("WinLowerLeftX", posX1);
			pageSetup.Set("WinLowerLeftY", posY1);
			pageSetup.Set("WinUpperRightX", posX2);
			pageSetup.Set("WinUpperRightY", posY2);
			pageSetup.SetString("ViewToPlot", comboBoxView.Text);

			// Set the PlotStyleTable
			if (comboBoxPenAssignments.Text == "None") {
				pageSetup.SetString("StyleSheet", "");
			}
			else {
				pageSetup.SetString("StyleSheet", comboBoxPenAssignments.Text);
			}

			// Defaults to first Media if null
			if ((comboBoxPaperSize.Text != "") && (comboBoxPaperSize.Items.Count > 0)) {
				pageSetup.SetMedia((Media)comboBoxPaperSize.SelectedItem);
			}

			// Rotation is always written as 0; the orientation buttons work by choosing a media
			// with swapped dimensions instead.
			pageSetup.Set("PlotRotation", 0);

			// StandardScale is written in both cases, so Custom stores -1 and, for example, index
			// 5 stores 4.
			if (comboBoxPlotScale.Text == (string)comboBoxPlotScale.Items[0]) {
				pageSetup.Set("UseStandardScale", false);
			}
			else {
				pageSetup.Set("UseStandardScale", true);
			}
			// Standard scales are counted without the leading Custom entry
			pageSetup.Set("StandardScale", comboBoxPlotScale.SelectedIndex - 1);
			try {
				pageSetup.Set("ScaleNumer", Convert.ToDouble(textBoxScaleNumer.Text));
				pageSetup.Set("ScaleDenom", Convert.ToDouble(textBoxScaleDenom.Text));
			}
			catch (Exception) {}

			// The remaining options are copied as plain checkbox states, including those of
			// disabled boxes.
			pageSetup.Set("CenterPlot", checkBoxCenterThePlot.Checked);
			pageSetup.Set("PlotHidden", checkBoxHideObjects.Checked);
			pageSetup.Set("PlotWithLineWeights", checkBoxPlotObjectLineweights.Checked);
			pageSetup.Set("PlotWithPlotStyles", checkBoxPlotWithPlotStyles.Checked);
			pageSetup.Set("ScaleLineWeights", checkBoxScaleLineweights.Checked);
			pageSetup.Set("PlotViewportsFirst", checkBoxPlotPaperspaceLast.Checked);
		}

		/// <summary>
		/// Reformats each non-empty box for newUnit using FormatTextBox and stores the result. The
		/// offsets are converted back with m_iCurrentUnits before storing, while the scale
		/// numerator is stored as the displayed number.
		/// </summary>
		private void SetMediaUnits(Mirilix.SDK.Units.BbUnits newUnit) {
			if (textBoxCenterThePlotX.Text.Length > 0){
				// Convert the displayed value to new units
				m_oUnits.FormatTextBox(ref textBoxCenterThePlotX, newUnit);

				// Convert the paper value to the correct units and store it
				pageSetup.Set("PlotOriginX", m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotX.Text, m_iCurrentUnits));
			}
			if (textBoxCenterThePlotY.Text.Length > 0) {
				// Convert the displayed value to new units
				m_oUnits.FormatTextBox(ref textBoxCenterThePlotY, newUnit);

				// Convert the paper value to the correct units and store it
				pageSetup.Set("PlotOriginY", m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotY.Text, m_iCurrentUnits));
			}

			if (textBoxScaleNumer.Text.Length > 0) {
				// Convert the displayed value to new units
				m_oUnits.FormatTextBox(ref textBoxScaleNumer, newUnit);

				// We don't seperately store the paper value in mm, so we don't need to convert it specifically
				pageSetup.Set("ScaleNumer", double.Parse(textBoxScaleNumer.Text));
			}
		}

		/// <summary>
		/// Follows the same pattern as SetMediaUnits but leaves FormatTextBox to use its current
		/// unit. Outside SaveSettings, this is what writes box edits into PlotOriginX/Y and
		/// ScaleNumer. Empty boxes are skipped, so a centred plot or a standard scale stores
		/// nothing here.
		/// </summary>
		private void SetPageOffsetTextBoxes() {
			if (textBoxCenterThePlotX.Text.Length > 0) {
				// Convert the paper value to the correct units
				m_oUnits.FormatTextBox(ref textBoxCenterThePlotX);

				// Convert the displayed value to new units and store it
				pageSetup.Set("PlotOriginX", m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotX.Text, m_iCurrentUnits));
			}

			if (textBoxCenterThePlotY.Text.Length > 0) {
				m_oUnits.FormatTextBox(ref textBoxCenterThePlotY);

				pageSetup.Set("PlotOriginY", m_oUnits.ConvertFromBaseUnit(textBoxCenterThePlotY.Text, m_iCurrentUnits));
			}

			if (textBoxScaleNumer.Text.Length > 0) {
				m_oUnits.FormatTextBox(ref textBoxScaleNumer);

				pageSetup.Set("ScaleNumer", Convert.ToDouble(textBoxScaleNumer.Text));
			}
		}

		/// <summary>
		/// Replaces the designer captions with resource strings. It rebuilds the selector's three
		/// entries in the order Default, Custom, Global, which the index checks elsewhere depend
		/// on. A failure partway through is logged, and the captions already set stay.
		/// </summary>
		public override void LoadResourceStrings() {
			PushbuttonPub.log.Log("Tab.AcadPageSetupTab.LoadResourceSettings()", "Loading...");
			
			try {
				labelPageSetupSelect.Text = m_ResourceManager.GetString("PageSetupLabel");
				comboBoxPageSetupSelect.Items.Clear();
				comboBoxPageSetupSelect.Items.Add(m_ResourceManager.GetString("PageSetupDefault"));
				comboBoxPageSetupSelect.Items.Add(m_ResourceManager.GetString("PageSetupCustom"));
				comboBoxPageSetupSelect.Items.Add(m_ResourceManager.GetString("PageSetupGlobal"));
				labelUnits.Text = m_ResourceManager.GetString("labelUnits");

				groupBoxPaperSizeAndOrientation.Text = m_ResourceManager.GetString("groupBoxPaperSizeAndOrientation");
				radioButtonPortrait.Text = m_ResourceManager.GetString("radioButtonPortrait");
				radioButtonLandscape.Text = m_ResourceManager.GetString("radioButtonLandscape");
				labelPaperSize.Text = m_ResourceManager.GetString("labelPaperSize");

				groupBoxPlotStyleTable.Text = m_ResourceManager.GetString("groupBoxPlotStyleTable");
				labelPlotStyleName.Text = m_ResourceManager.GetString("labelPlotStyleName");

				groupBoxPlotArea.Text = m_ResourceManager.GetString("groupBoxPlotArea");
				radioButtonWindow.Text = m_ResourceManager.GetString("radioButtonWindow");
				radioButtonView.Text = m_ResourceManager.GetString("radioButtonView");
				radioButtonDisplay.Text = m_ResourceManager.GetString("radioButtonDisplay");
				radioButtonExtents.Text = m_ResourceManager.GetString("radioButtonExtents");
				radioButtonLayout.Text = m_ResourceManager.GetString("radioButtonLayout");
				buttonWindow.Text = m_ResourceManager.GetString("buttonWindow");

				groupBoxPlotScale.Text = m_ResourceManager.GetString("groupBoxPlotScale");
				checkBoxScaleLineweights.Text = m_ResourceManager.GetString("checkBoxScaleLineweights");
				labelDrawingUnits.Text = m_ResourceManager.GetString("labelDrawingUnits");
				labelPlotScaleCustom.Text= m_ResourceManager.GetString("labelPlotScaleCustom");
				labelPlotScaleScale.Text = m_ResourceManager.GetString("labelPlotScaleScale");
				
				groupBoxPlotOffset.Text = m_ResourceManager.GetString("groupBoxPlotOffset");
				labelCenterThePlotY.Text = m_ResourceManager.GetString("labelCenterThePlotY");
				labelCenterThePlotX.Text= m_ResourceManager.GetString("labelCenterThePlotX");
				checkBoxCenterThePlot.Text = m_ResourceManager.GetString("checkBoxCenterThePlot");
				
				groupBoxPlotOptions.Text = m_ResourceManager.GetString("groupBoxPlotOptions");
				checkBoxHideObjects.Text = m_ResourceManager.GetString("checkBoxHideObjects");
				checkBoxPlotPaperspaceLast.Text = m_ResourceManager.GetString("checkBoxPlotPaperspaceLast");
				checkBoxPlotWithPlotStyles.Text = m_ResourceManager.GetString("checkBoxPlotWithPlotStyles");
				checkBoxPlotObjectLineweights.Text = m_ResourceManager.GetString("checkBoxPlotObjectLineweights");

				Caption = m_ResourceManager.GetString("AcadPageSetupTabCaption");
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("Tab.AcadPageSetupTab.LoadResourceStrings()", "Loading Resource Strings Failed",e);
			}
		}

		#endregion Public Methods

		#region Anything regarding the Windows Form Designer

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.labelUnits = new System.Windows.Forms.Label();
			this.comboBoxUnits = new System.Windows.Forms.ComboBox();
			this.groupBoxPaperSizeAndOrientation = new System.Windows.Forms.GroupBox();
			this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.labelPaperSize = new System.Windows.Forms.Label();
			this.groupBoxPlotStyleTable = new System.Windows.Forms.GroupBox();
			this.comboBoxPenAssignments = new System.Windows.Forms.ComboBox();
			this.labelPlotStyleName = new System.Windows.Forms.Label();
			this.groupBoxPlotArea = new System.Windows.Forms.GroupBox();
			this.radioButtonWindow = new System.Windows.Forms.RadioButton();
			this.comboBoxView = new System.Windows.Forms.ComboBox();
			this.radioButtonView = new System.Windows.Forms.RadioButton();
			this.radioButtonDisplay = new System.Windows.Forms.RadioButton();
			this.radioButtonExtents = new System.Windows.Forms.RadioButton();
			this.radioButtonLayout = new System.Windows.Forms.RadioButton();
			this.buttonWindow = new System.Windows.Forms.Button();
			this.groupBoxPlotScale = new System.Windows.Forms.GroupBox();
			this.checkBoxScaleLineweights = new System.Windows.Forms.CheckBox();
			this.labelDrawingUnits = new System.Windows.Forms.Label();
			this.textBoxScaleDenom = new System.Windows.Forms.TextBox();
			this.labelPlotScaleUnit = new System.Windows.Forms.Label();
			this.textBoxScaleNumer = new System.Windows.Forms.TextBox();
			this.labelPlotScaleCustom = new System.Windows.Forms.Label();
			this.comboBoxPlotScale = new System.Windows.Forms.ComboBox();
			this.labelPlotScaleScale = new System.Windows.Forms.Label();
			this.groupBoxPlotOffset = new System.Windows.Forms.GroupBox();
			this.labelCenterThePlotUnitsX = new System.Windows.Forms.Label();
			this.labelCenterThePlotUnitsY = new System.Windows.Forms.Label();
			this.textBoxCenterThePlotY = new System.Windows.Forms.TextBox();
			this.textBoxCenterThePlotX = new System.Windows.Forms.TextBox();
			this.labelCenterThePlotY = new System.Windows.Forms.Label();
			this.labelCenterThePlotX = new System.Windows.Forms.Label();
			this.checkBoxCenterThePlot = new System.Windows.Forms.CheckBox();
			this.groupBoxPlotOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxHideObjects = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotPaperspaceLast = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotWithPlotStyles = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotObjectLineweights = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.comboBoxPageSetupSelect = new System.Windows.Forms.ComboBox();
			this.labelPageSetupSelect = new System.Windows.Forms.Label();
			this.groupBoxPaperSizeAndOrientation.SuspendLayout();
			this.groupBoxPlotStyleTable.SuspendLayout();
			this.groupBoxPlotArea.SuspendLayout();
			this.groupBoxPlotScale.SuspendLayout();
			this.groupBoxPlotOffset.SuspendLayout();
			this.groupBoxPlotOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelUnits
			// 
			this.labelUnits.Location = new System.Drawing.Point(432, 17);
			this.labelUnits.Name = "labelUnits";
			this.labelUnits.Size = new System.Drawing.Size(104, 23);
			this.labelUnits.TabIndex = 1;
			this.labelUnits.Text = "Units:";
			this.labelUnits.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxUnits
			// 
			this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUnits.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.comboBoxUnits.Items.AddRange(new object[] {
															   "Inches",
															   "Millimeters"});
			this.comboBoxUnits.Location = new System.Drawing.Point(544, 16);
			this.comboBoxUnits.Name = "comboBoxUnits";
			this.comboBoxUnits.Size = new System.Drawing.Size(136, 25);
			this.comboBoxUnits.TabIndex = 1;
			this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
			// 
			// groupBoxPaperSizeAndOrientation
			// 
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.comboBoxPaperSize);
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.labelPaperSize);
			this.groupBoxPaperSizeAndOrientation.Location = new System.Drawing.Point(16, 48);
			this.groupBoxPaperSizeAndOrientation.Name = "groupBoxPaperSizeAndOrientation";
			this.groupBoxPaperSizeAndOrientation.Size = new System.Drawing.Size(384, 96);
			this.groupBoxPaperSizeAndOrientation.TabIndex = 2;
			this.groupBoxPaperSizeAndOrientation.TabStop = false;
			this.groupBoxPaperSizeAndOrientation.Text = "Paper Size and Orienation";
			// 
			// comboBoxPaperSize
			// 
			this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPaperSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.comboBoxPaperSize.Location = new System.Drawing.Point(120, 32);
			this.comboBoxPaperSize.Name = "comboBoxPaperSize";
			this.comboBoxPaperSize.Size = new System.Drawing.Size(240, 25);
			this.comboBoxPaperSize.TabIndex = 0;
			this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
			// 
			// radioButtonPortrait
			// 
			this.radioButtonPortrait.Location = new System.Drawing.Point(232, 64);
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.Size = new System.Drawing.Size(96, 24);
			this.radioButtonPortrait.TabIndex = 2;
			this.radioButtonPortrait.Text = "Portrait";
			this.radioButtonPortrait.Click += new System.EventHandler(this.radioButtonPortrait_Click);
			// 
			// radioButtonLandscape
			// 
			this.radioButtonLandscape.Location = new System.Drawing.Point(120, 64);
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabIndex = 1;
			this.radioButtonLandscape.Text = "Landscape";
			this.radioButtonLandscape.Click += new System.EventHandler(this.radioButtonLandscape_Click);
			// 
			// labelPaperSize
			// 
			this.labelPaperSize.Location = new System.Drawing.Point(24, 33);
			this.labelPaperSize.Name = "labelPaperSize";
			this.labelPaperSize.Size = new System.Drawing.Size(96, 24);
			this.labelPaperSize.TabIndex = 0;
			this.labelPaperSize.Text = "Paper Size:";
			this.labelPaperSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxPlotStyleTable
			// 
			this.groupBoxPlotStyleTable.Controls.Add(this.comboBoxPenAssignments);
			this.groupBoxPlotStyleTable.Controls.Add(this.labelPlotStyleName);
			this.groupBoxPlotStyleTable.Location = new System.Drawing.Point(416, 48);
			this.groupBoxPlotStyleTable.Name = "groupBoxPlotStyleTable";
			this.groupBoxPlotStyleTable.Size = new System.Drawing.Size(288, 96);
			this.groupBoxPlotStyleTable.TabIndex = 3;
			this.groupBoxPlotStyleTable.TabStop = false;
			this.groupBoxPlotStyleTable.Text = "Plot Style Table (Pen Assignments)";
			// 
			// comboBoxPenAssignments
			// 
			this.comboBoxPenAssignments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPenAssignments.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.comboBoxPenAssignments.Location = new System.Drawing.Point(88, 40);
			this.comboBoxPenAssignments.Name = "comboBoxPenAssignments";
			this.comboBoxPenAssignments.Size = new System.Drawing.Size(176, 25);
			this.comboBoxPenAssignments.TabIndex = 0;
			this.comboBoxPenAssignments.SelectedIndexChanged += new System.EventHandler(this.comboBoxPenAssignments_SelectedIndexChanged);
			// 
			// labelPlotStyleName
			// 
			this.labelPlotStyleName.Location = new System.Drawing.Point(8, 41);
			this.labelPlotStyleName.Name = "labelPlotStyleName";
			this.labelPlotStyleName.Size = new System.Drawing.Size(80, 24);
			this.labelPlotStyleName.TabIndex = 0;
			this.labelPlotStyleName.Text = "Name:";
			this.labelPlotStyleName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxPlotArea
			// 
			this.groupBoxPlotArea.Controls.Add(this.radioButtonWindow);
			this.groupBoxPlotArea.Controls.Add(this.comboBoxView);
			this.groupBoxPlotArea.Controls.Add(this.radioButtonView);
			this.groupBoxPlotArea.Controls.Add(this.radioButtonDisplay);
			this.groupBoxPlotArea.Controls.Add(this.radioButtonExtents);
			this.groupBoxPlotArea.Controls.Add(this.radioButtonLayout);
			this.groupBoxPlotArea.Controls.Add(this.buttonWindow);
			this.groupBoxPlotArea.Location = new System.Drawing.Point(16, 160);
			this.groupBoxPlotArea.Name = "groupBoxPlotArea";
			this.groupBoxPlotArea.Size = new System.Drawing.Size(168, 312);
			this.groupBoxPlotArea.TabIndex = 4;
			this.groupBoxPlotArea.TabStop = false;
			this.groupBoxPlotArea.Text = "Plot Area";
			// 
			// radioButtonWindow
			// 
			this.radioButtonWindow.Location = new System.Drawing.Point(24, 230);
			this.radioButtonWindow.Name = "radioButtonWindow";
			this.radioButtonWindow.Size = new System.Drawing.Size(120, 24);
			this.radioButtonWindow.TabIndex = 5;
			this.radioButtonWindow.Text = "Window";
			this.radioButtonWindow.Click += new System.EventHandler(this.radioButtonWindow_Click);
			// 
			// comboBoxView
			// 
			this.comboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.comboBoxView.Location = new System.Drawing.Point(8, 184);
			this.comboBoxView.Name = "comboBoxView";
			this.comboBoxView.Size = new System.Drawing.Size(152, 25);
			this.comboBoxView.TabIndex = 4;
			this.comboBoxView.SelectedIndexChanged += new System.EventHandler(this.comboBoxView_SelectedIndexChanged);
			// 
			// radioButtonView
			// 
			this.radioButtonView.Location = new System.Drawing.Point(24, 160);
			this.radioButtonView.Name = "radioButtonView";
			this.radioButtonView.Size = new System.Drawing.Size(120, 24);
			this.radioButtonView.TabIndex = 3;
			this.radioButtonView.Text = "View";
			this.radioButtonView.Click += new System.EventHandler(this.radioButtonView_Click);
			// 
			// radioButtonDisplay
			// 
			this.radioButtonDisplay.Location = new System.Drawing.Point(24, 120);
			this.radioButtonDisplay.Name = "radioButtonDisplay";
			this.radioButtonDisplay.Size = new System.Drawing.Size(120, 24);
			this.radioButtonDisplay.TabIndex = 2;
			this.radioButtonDisplay.Text = "Display";
			this.radioButtonDisplay.Click += new System.EventHandler(this.radioButtonDisplay_Click);
			// 
			// radioButtonExtents
			// 
			this.radioButtonExtents.Location = new System.Drawing.Point(24, 80);
			this.radioButtonExtents.Name = "radioButtonExtents";
			this.radioButtonExtents.Size = new System.Drawing.Size(120, 24);
			this.radioButtonExtents.TabIndex = 1;
			this.radioButtonExtents.Text = "Extents";
			this.radioButtonExtents.Click += new System.EventHandler(this.radioButtonExtents_Click);
			// 
			// radioButtonLayout
			// 
			this.radioButtonLayout.Location = new System.Drawing.Point(24, 40);
			this.radioButtonLayout.Name = "radioButtonLayout";
			this.radioButtonLayout.Size = new System.Drawing.Size(120, 24);
			this.radioButtonLayout.TabIndex = 0;
			this.radioButtonLayout.Text = "Layout";
			this.radioButtonLayout.Click += new System.EventHandler(this.radioButtonLayout_Click);
			// 
			// buttonWindow
			// 
			this.buttonWindow.Location = new System.Drawing.Point(24, 256);
			this.buttonWindow.Name = "buttonWindow";
			this.buttonWindow.Size = new System.Drawing.Size(104, 28);
			this.buttonWindow.TabIndex = 6;
			this.buttonWindow.Text = "Window >";
			this.buttonWindow.Click += new System.EventHandler(this.buttonWindow_Click);
			// 
			// groupBoxPlotScale
			// 
			this.groupBoxPlotScale.Controls.Add(this.checkBoxScaleLineweights);
			this.groupBoxPlotScale.Controls.Add(this.labelDrawingUnits);
			this.groupBoxPlotScale.Controls.Add(this.textBoxScaleDenom);
			this.groupBoxPlotScale.Controls.Add(this.labelPlotScaleUnit);
			this.groupBoxPlotScale.Controls.Add(this.textBoxScaleNumer);
			this.groupBoxPlotScale.Controls.Add(this.labelPlotScaleCustom);
			this.groupBoxPlotScale.Controls.Add(this.comboBoxPlotScale);
			this.groupBoxPlotScale.Controls.Add(this.labelPlotScaleScale);
			this.groupBoxPlotScale.Location = new System.Drawing.Point(200, 160);
			this.groupBoxPlotScale.Name = "groupBoxPlotScale";
			this.groupBoxPlotScale.Size = new System.Drawing.Size(504, 152);
			this.groupBoxPlotScale.TabIndex = 5;
			this.groupBoxPlotScale.TabStop = false;
			this.groupBoxPlotScale.Text = "Plot Scale";
			// 
			// checkBoxScaleLineweights
			// 
			this.checkBoxScaleLineweights.Location = new System.Drawing.Point(88, 120);
			this.checkBoxScaleLineweights.Name = "checkBoxScaleLineweights";
			this.checkBoxScaleLineweights.Size = new System.Drawing.Size(368, 24);
			this.checkBoxScaleLineweights.TabIndex = 3;
			this.checkBoxScaleLineweights.Text = "Scale Lineweights";
			// 
			// labelDrawingUnits
			// 
			this.labelDrawingUnits.Location = new System.Drawing.Point(344, 80);
			this.labelDrawingUnits.Name = "labelDrawingUnits";
			this.labelDrawingUnits.Size = new System.Drawing.Size(120, 24);
			this.labelDrawingUnits.TabIndex = 6;
			this.labelDrawingUnits.Text = "Drawing Units";
			this.labelDrawingUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxScaleDenom
			// 
			this.textBoxScaleDenom.Location = new System.Drawing.Point(264, 80);
			this.textBoxScaleDenom.Name = "textBoxScaleDenom";
			this.textBoxScaleDenom.Size = new System.Drawing.Size(80, 25);
			this.textBoxScaleDenom.TabIndex = 2;
			this.textBoxScaleDenom.Text = "textBox2";
			this.textBoxScaleDenom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxScaleDenom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxScaleDenom.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelPlotScaleUnit
			// 
			this.labelPlotScaleUnit.Location = new System.Drawing.Point(176, 83);
			this.labelPlotScaleUnit.Name = "labelPlotScaleUnit";
			this.labelPlotScaleUnit.Size = new System.Drawing.Size(88, 21);
			this.labelPlotScaleUnit.TabIndex = 4;
			this.labelPlotScaleUnit.Text = "Inches     =";
			this.labelPlotScaleUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxScaleNumer
			// 
			this.textBoxScaleNumer.Location = new System.Drawing.Point(88, 80);
			this.textBoxScaleNumer.Name = "textBoxScaleNumer";
			this.textBoxScaleNumer.Size = new System.Drawing.Size(88, 25);
			this.textBoxScaleNumer.TabIndex = 1;
			this.textBoxScaleNumer.Text = "textBox1";
			this.textBoxScaleNumer.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxScaleNumer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxScaleNumer.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelPlotScaleCustom
			// 
			this.labelPlotScaleCustom.Location = new System.Drawing.Point(8, 83);
			this.labelPlotScaleCustom.Name = "labelPlotScaleCustom";
			this.labelPlotScaleCustom.Size = new System.Drawing.Size(80, 21);
			this.labelPlotScaleCustom.TabIndex = 2;
			this.labelPlotScaleCustom.Text = "Custom:";
			this.labelPlotScaleCustom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxPlotScale
			// 
			this.comboBoxPlotScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPlotScale.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.comboBoxPlotScale.Items.AddRange(new object[] {
																   "Custom",
																   "Scale to Fit",
																   "1/128\"= 1\'",
																   "1/64\"= 1\'",
																   "1/32\"= 1\'",
																   "1/16\"= 1\'",
																   "3/32\"= 1\'",
																   "1/8\" = 1\'",
																   "3/16\"= 1\'",
																   "1/4\" = 1\'",
																   "3/8\" = 1\'",
																   "1/2\" = 1\'",
																   "3/4\" = 1\'",
																   "1\"= 1\'",
																   "3\"= 1\'",
																   "6\"= 1\'",
																   "1\'= 1\'",
																   "1:1",
																   "1:2",
																   "1:4",
																   "1:8",
																   "1:10",
																   "1:16",
																   "1:20",
																   "1:30",
																   "1:40",
																   "1:50",
																   "1:100",
																   "2:1",
																   "4:1",
																   "8:1",
																   "10:1",
																   "100:1"});
			this.comboBoxPlotScale.Location = new System.Drawing.Point(88, 40);
			this.comboBoxPlotScale.Name = "comboBoxPlotScale";
			this.comboBoxPlotScale.Size = new System.Drawing.Size(336, 25);
			this.comboBoxPlotScale.TabIndex = 0;
			this.comboBoxPlotScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlotScale_SelectedIndexChanged);
			// 
			// labelPlotScaleScale
			// 
			this.labelPlotScaleScale.Location = new System.Drawing.Point(8, 43);
			this.labelPlotScaleScale.Name = "labelPlotScaleScale";
			this.labelPlotScaleScale.Size = new System.Drawing.Size(80, 21);
			this.labelPlotScaleScale.TabIndex = 0;
			this.labelPlotScaleScale.Text = "Scale:";
			this.labelPlotScaleScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxPlotOffset
			// 
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotUnitsX);
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotUnitsY);
			this.groupBoxPlotOffset.Controls.Add(this.textBoxCenterThePlotY);
			this.groupBoxPlotOffset.Controls.Add(this.textBoxCenterThePlotX);
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotY);
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotX);
			this.groupBoxPlotOffset.Controls.Add(this.checkBoxCenterThePlot);
			this.groupBoxPlotOffset.Location = new System.Drawing.Point(200, 328);
			this.groupBoxPlotOffset.Name = "groupBoxPlotOffset";
			this.groupBoxPlotOffset.Size = new System.Drawing.Size(248, 144);
			this.groupBoxPlotOffset.TabIndex = 6;
			this.groupBoxPlotOffset.TabStop = false;
			this.groupBoxPlotOffset.Text = "Plot Offset";
			// 
			// labelCenterThePlotUnitsX
			// 
			this.labelCenterThePlotUnitsX.Location = new System.Drawing.Point(152, 67);
			this.labelCenterThePlotUnitsX.Name = "labelCenterThePlotUnitsX";
			this.labelCenterThePlotUnitsX.Size = new System.Drawing.Size(80, 21);
			this.labelCenterThePlotUnitsX.TabIndex = 6;
			this.labelCenterThePlotUnitsX.Text = "Inches";
			this.labelCenterThePlotUnitsX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCenterThePlotUnitsY
			// 
			this.labelCenterThePlotUnitsY.Location = new System.Drawing.Point(152, 104);
			this.labelCenterThePlotUnitsY.Name = "labelCenterThePlotUnitsY";
			this.labelCenterThePlotUnitsY.Size = new System.Drawing.Size(80, 24);
			this.labelCenterThePlotUnitsY.TabIndex = 5;
			this.labelCenterThePlotUnitsY.Text = "Inches";
			this.labelCenterThePlotUnitsY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxCenterThePlotY
			// 
			this.textBoxCenterThePlotY.Location = new System.Drawing.Point(48, 104);
			this.textBoxCenterThePlotY.Name = "textBoxCenterThePlotY";
			this.textBoxCenterThePlotY.Size = new System.Drawing.Size(104, 25);
			this.textBoxCenterThePlotY.TabIndex = 2;
			this.textBoxCenterThePlotY.Text = "textBox4";
			this.textBoxCenterThePlotY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxCenterThePlotY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxCenterThePlotY.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// textBoxCenterThePlotX
			// 
			this.textBoxCenterThePlotX.Location = new System.Drawing.Point(48, 64);
			this.textBoxCenterThePlotX.Name = "textBoxCenterThePlotX";
			this.textBoxCenterThePlotX.Size = new System.Drawing.Size(104, 25);
			this.textBoxCenterThePlotX.TabIndex = 1;
			this.textBoxCenterThePlotX.Text = "textBox3";
			this.textBoxCenterThePlotX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxCenterThePlotX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			this.textBoxCenterThePlotX.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// labelCenterThePlotY
			// 
			this.labelCenterThePlotY.Location = new System.Drawing.Point(24, 107);
			this.labelCenterThePlotY.Name = "labelCenterThePlotY";
			this.labelCenterThePlotY.Size = new System.Drawing.Size(20, 24);
			this.labelCenterThePlotY.TabIndex = 2;
			this.labelCenterThePlotY.Text = "Y:";
			this.labelCenterThePlotY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCenterThePlotX
			// 
			this.labelCenterThePlotX.Location = new System.Drawing.Point(24, 67);
			this.labelCenterThePlotX.Name = "labelCenterThePlotX";
			this.labelCenterThePlotX.Size = new System.Drawing.Size(20, 24);
			this.labelCenterThePlotX.TabIndex = 1;
			this.labelCenterThePlotX.Text = "X:";
			this.labelCenterThePlotX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxCenterThePlot
			// 
			this.checkBoxCenterThePlot.Location = new System.Drawing.Point(24, 30);
			this.checkBoxCenterThePlot.Name = "checkBoxCenterThePlot";
			this.checkBoxCenterThePlot.Size = new System.Drawing.Size(176, 24);
			this.checkBoxCenterThePlot.TabIndex = 0;
			this.checkBoxCenterThePlot.Text = "Center The Plot";
			this.checkBoxCenterThePlot.Click += new System.EventHandler(this.checkBoxCenterThePlot_Click);
			// 
			// groupBoxPlotOptions
			// 
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxHideObjects);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotPaperspaceLast);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotWithPlotStyles);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotObjectLineweights);
			this.groupBoxPlotOptions.Location = new System.Drawing.Point(464, 328);
			this.groupBoxPlotOptions.Name = "groupBoxPlotOptions";
			this.groupBoxPlotOptions.Size = new System.Drawing.Size(240, 144);
			this.groupBoxPlotOptions.TabIndex = 7;
			this.groupBoxPlotOptions.TabStop = false;
			this.groupBoxPlotOptions.Text = "Plot Options";
			// 
			// checkBoxHideObjects
			// 
			this.checkBoxHideObjects.Location = new System.Drawing.Point(24, 112);
			this.checkBoxHideObjects.Name = "checkBoxHideObjects";
			this.checkBoxHideObjects.Size = new System.Drawing.Size(208, 24);
			this.checkBoxHideObjects.TabIndex = 3;
			this.checkBoxHideObjects.Text = "Hide Objects";
			// 
			// checkBoxPlotPaperspaceLast
			// 
			this.checkBoxPlotPaperspaceLast.Location = new System.Drawing.Point(24, 82);
			this.checkBoxPlotPaperspaceLast.Name = "checkBoxPlotPaperspaceLast";
			this.checkBoxPlotPaperspaceLast.Size = new System.Drawing.Size(208, 24);
			this.checkBoxPlotPaperspaceLast.TabIndex = 2;
			this.checkBoxPlotPaperspaceLast.Text = "Plot Paperspace Last";
			// 
			// checkBoxPlotWithPlotStyles
			// 
			this.checkBoxPlotWithPlotStyles.Location = new System.Drawing.Point(24, 52);
			this.checkBoxPlotWithPlotStyles.Name = "checkBoxPlotWithPlotStyles";
			this.checkBoxPlotWithPlotStyles.Size = new System.Drawing.Size(208, 24);
			this.checkBoxPlotWithPlotStyles.TabIndex = 1;
			this.checkBoxPlotWithPlotStyles.Text = "Plot with Plot Styles";
			this.checkBoxPlotWithPlotStyles.Click += new System.EventHandler(this.checkBoxPlotWithPlotStyles_Click);
			// 
			// checkBoxPlotObjectLineweights
			// 
			this.checkBoxPlotObjectLineweights.Location = new System.Drawing.Point(24, 22);
			this.checkBoxPlotObjectLineweights.Name = "checkBoxPlotObjectLineweights";
			this.checkBoxPlotObjectLineweights.Size = new System.Drawing.Size(208, 24);
			this.checkBoxPlotObjectLineweights.TabIndex = 0;
			this.checkBoxPlotObjectLineweights.Text = "Plot Object Lineweights";
			// 
			// comboBoxPageSetupSelect
			// 
			this.comboBoxPageSetupSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSetupSelect.Items.AddRange(new object[] {
																		 "Default (AutoCAD)",
																		 "Custom",
																		 "Global"});
			this.comboBoxPageSetupSelect.Location = new System.Drawing.Point(136, 16);
			this.comboBoxPageSetupSelect.Name = "comboBoxPageSetupSelect";
			this.comboBoxPageSetupSelect.Size = new System.Drawing.Size(240, 25);
			this.comboBoxPageSetupSelect.TabIndex = 0;
			this.comboBoxPageSetupSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetupSelect_SelectedIndexChanged);
			// 
			// labelPageSetupSelect
			// 
			this.labelPageSetupSelect.Location = new System.Drawing.Point(24, 17);
			this.labelPageSetupSelect.Name = "labelPageSetupSelect";
			this.labelPageSetupSelect.Size = new System.Drawing.Size(112, 23);
			this.labelPageSetupSelect.TabIndex = 9;
			this.labelPageSetupSelect.Text = "Page Setup:";
			this.labelPageSetupSelect.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// AcadPageSetupTab
			// 
			this.Controls.Add(this.comboBoxPageSetupSelect);
			this.Controls.Add(this.labelPageSetupSelect);
			this.Controls.Add(this.groupBoxPlotOptions);
			this.Controls.Add(this.groupBoxPlotOffset);
			this.Controls.Add(this.groupBoxPlotScale);
			this.Controls.Add(this.groupBoxPlotArea);
			this.Controls.Add(this.groupBoxPlotStyleTable);
			this.Controls.Add(this.groupBoxPaperSizeAndOrientation);
			this.Controls.Add(this.comboBoxUnits);
			this.Controls.Add(this.labelUnits);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "AcadPageSetupTab";
			this.Load += new System.EventHandler(this.AcadPageSetupTab_Load);
			this.groupBoxPaperSizeAndOrientation.ResumeLayout(false);
			this.groupBoxPlotStyleTable.ResumeLayout(false);
			this.groupBoxPlotArea.ResumeLayout(false);
			this.groupBoxPlotScale.ResumeLayout(false);
			this.groupBoxPlotOffset.ResumeLayout(false);
			this.groupBoxPlotOptions.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer

		#region Anything regarding the Event Handlers

		#region Sources

		/// <summary>
		/// Clicking center stores or restores the offsets through EnablePointer.
		/// </summary>
		private void checkBoxCenterThePlot_Click(object sender, System.EventArgs e) {
			EnablePointer();
		}

		private void checkBoxPlotWithPlotStyles_Click(object sender, System.EventArgs e) {
			EnablePlotObjectLineweights();
		}

		/// <summary>
		/// A new plot style may switch off plot styles and with them the lineweights checkbox.
		/// </summary>
		private void comboBoxPenAssignments_SelectedIndexChanged(object sender, System.EventArgs e) {
			EnableLineweights();
		}

		/// <summary>
		/// Each plot area option reruns EnableCenterThePlot, since only Layout forbids centring.
		/// </summary>
		private void radioButtonLayout_Click(object sender, System.EventArgs e) {
			EnableCenterThePlot();
		}

		private void radioButtonExtents_Click(object sender, System.EventArgs e) {
			EnableCenterThePlot();
		}

		private void radioButtonDisplay_Click(object sender, System.EventArgs e) {
			EnableCenterThePlot();
		}

		private void radioButtonView_Click(object sender, System.EventArgs e) {
			EnableCenterThePlot();
		}

		private void radioButtonWindow_Click(object sender, System.EventArgs e) {
			EnableCenterThePlot();
		}

		/// <summary>
		/// Switching between Custom and a standard scale either opens the scale boxes or stores,
		/// clears and locks them.
		/// </summary>
		private void comboBoxPlotScale_SelectedIndexChanged(object sender, System.EventArgs e) {
			EnableScale();
		}

		/// <summary>
		/// A new paper updates the orientation buttons and the units list.
		/// </summary>
		private void comboBoxPaperSize_SelectedIndexChanged(object sender, System.EventArgs e) {
			SetPaperInfo();
		}

		/// <summary>
		/// The Landscape and Portrait clicks ask for a rotated media, not a rotation setting.
		/// </summary>
		private void radioButtonLandscape_Click(object sender, System.EventArgs e) {
			SetOrientation(true);
		}

		private void radioButtonPortrait_Click(object sender, System.EventArgs e) {
			SetOrientation(false);
		}

		/// <summary>
		/// Maps the list text to the shared unit; any other text leaves the unit unchanged.
		/// </summary>
		private void comboBoxUnits_SelectedIndexChanged(object sender, System.EventArgs e) {
			switch (comboBoxUnits.Text) {
				case "Inches":
					m_oUnits.Unit = Mirilix.SDK.Units.BbUnits.inch;
					break;
				case "Millimeters":
					m_oUnits.Unit = Mirilix.SDK.Units.BbUnits.mm;
					break;
			}
		}

		/// <summary>
		/// Enter formats the box in place and is marked handled, so the text box does not process
		/// it further.
		/// </summary>
		private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			TextBox tb = (TextBox)sender;
		
			if (e.KeyChar == '\r') {
				e.Handled = true;
				m_oUnits.FormatTextBox(ref tb);
			}
		}

		private void textBox_Leave(object sender, System.EventArgs e) {
			TextBox tb = (TextBox)sender;
		
			// Normalize the entered value as a double
			try{
				double value = Convert.ToDouble(tb.Text);
				tb.Text = value.ToString();
			}
			catch(System.Exception) {
				// No matter what happens, big error, just set the value to zero and go
				tb.Text = "0";
			}

			// Format the result
			m_oUnits.FormatTextBox(ref tb);
		}

		private void buttonWindow_Click(object sender, System.EventArgs e) {
			// The dialog closes for the pick and reloads from the setup, so the edits go there first
			SaveSettings();
			GetRectangle();
		}

		/// <summary>
		/// Shows the selected view's name as the list's tooltip. A selection made by the user also
		/// switches the plot area to View.
		/// </summary>
		private void comboBoxView_SelectedIndexChanged(object sender, System.EventArgs e) {
			toolTip.SetToolTip(comboBoxView, comboBoxView.Text);

			// Having a view list and the Other options is a no no
			// Don't do anything if opening the window, though
			if (!m_updating) {
				radioButtonView.Checked = true;
			}
		}

		private void AcadPageSetupTab_Load(object sender, System.EventArgs e) {
		}
		#endregion

		#region PageSetup Source

		/// <summary>
		/// Reinitializes the document's page setup for the chosen mode and reloads every control
		/// from it, so unsaved edits are replaced. Index 1 loads the document's custom setup only
		/// when set during loading; when the user picks it, it starts from the native defaults. Any
		/// other index, such as -1 with nothing selected, initializes nothing but still reloads.
		/// </summary>
		private void comboBoxPageSetupSelect_SelectedIndexChanged(object sender, System.EventArgs e) {
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			switch (comboBoxPageSetupSelect.SelectedIndex) {
				case 0:
					// Use defaults
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);
					break;							
				case 1:
					if (m_updating) {
						// Use the document
						doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup);
					}
					else {
						// Indicate restoration to defaults
						// This is used to distinguish between brand new opening and
						// restoration to default after initial opening
						doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);
					}

					break;
				case 2:
					// Use global
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbGlobalPageSetup);
					break;
			}
			
			HandleSettings();
		}

		#endregion

		#endregion Anything regarding the Event Handlers
	}
}
