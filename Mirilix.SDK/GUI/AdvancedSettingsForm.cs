/*
 * Edits a conversion settings table through a dialog of combo boxes, spinners, a radio pair and a
 * check box. The constructor fills the fixed lists from parallel name and value arrays.
 * LoadSettings then maps each stored value to a selection, clamping it or falling back to the
 * first entry (the last, for resolution) when the value is unknown. Choosing another file type
 * refills the colour depths, and UpdateControls enables the JPEG quality and line merge controls
 * to match. Only OK runs SaveSettings, which turns each selection back into its stored value;
 * Cancel leaves the table untouched.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// The conversion settings that the settings tab does not show: output type and colour depth,
	/// image compression, JPEG quality, resolution and anti-aliasing, line quality and line merge
	/// (blend mode and alpha). It reads them from the AConversionSettings it is given and, on OK,
	/// writes them back there (as strings, the way the settings are stored).
	/// </summary>
	public class AdvancedSettingsForm : Form
	{
		/// <summary>
		/// Shown text of the resolution entry that SaveSettings stores as "-1".
		/// </summary>
		private const string DEFAULT_DPI = "[Default]";
		/// <summary>
		/// Stored compression codes, paired by index with COMPRESSION_NAMES: code 1 sits at index
		/// 2, so it shows as "JPEG (high)". Both arrays must keep the same length and order.
		/// </summary>
		private static readonly int[] COMPRESSION_VALUES = { 0, 3, 1, 4, 2, 5, 7, 8, 9 };
		private static readonly string[] COMPRESSION_NAMES = { "Flate (high)", "Flate (normal)", "JPEG (high)", "JPEG (normal)",
			"Run length (high)", "Run length (normal)", "CCITT (bitmaps)", "JPEG 12 bit (high)", "JPEG 12 bit (normal)" };
		/// <summary>
		/// Anti-aliasing values paired by index with ALIAS_NAMES, so a stored 4 selects "4 x 4";
		/// the text and graphics combos both use this pair.
		/// </summary>
		private static readonly int[] ALIAS_VALUES = { 1, 2, 4, 8 };
		private static readonly string[] ALIAS_NAMES = { "None", "2 x 2", "4 x 4", "8 x 4" };
		/// <summary>
		/// The blend mode is stored as its index in this list, so the entries must not be
		/// reordered.
		/// </summary>
		private static readonly string[] BLEND_NAMES = { "Normal", "Multiply", "Screen", "Overlay", "Darken", "Lighten",
			"ColorDodge", "ColorBurn", "HardLight", "SoftLight", "Difference", "Exclusion", "Compatible" };

		private AConversionSettings m_oSettings;

		private System.Windows.Forms.GroupBox groupOutput;
		private System.Windows.Forms.Label labelFileType;
		private System.Windows.Forms.ComboBox comboFileType;
		private System.Windows.Forms.Label labelColorDepth;
		private System.Windows.Forms.ComboBox comboColorDepth;
		private System.Windows.Forms.GroupBox groupImages;
		private System.Windows.Forms.Label labelCompression;
		private System.Windows.Forms.ComboBox comboCompression;
		private System.Windows.Forms.Label labelJpegQuality;
		private System.Windows.Forms.NumericUpDown numericJpegQuality;
		private System.Windows.Forms.Label labelResolution;
		private System.Windows.Forms.ComboBox comboResolution;
		private System.Windows.Forms.Label labelAliasText;
		private System.Windows.Forms.ComboBox comboAliasText;
		private System.Windows.Forms.Label labelAliasGraphics;
		private System.Windows.Forms.ComboBox comboAliasGraphics;
		private System.Windows.Forms.GroupBox groupLines;
		private System.Windows.Forms.RadioButton radioPrint;
		private System.Windows.Forms.RadioButton radioDraft;
		private System.Windows.Forms.CheckBox checkLineMerge;
		private System.Windows.Forms.Label labelBlendMode;
		private System.Windows.Forms.ComboBox comboBlendMode;
		private System.Windows.Forms.Label labelAlpha;
		private System.Windows.Forms.NumericUpDown numericAlpha;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;

		public AdvancedSettingsForm(AConversionSettings pSettings)
		{
			m_oSettings = pSettings;
			// Controls must exist before items are added, and items must be added before
			// LoadSettings selects by index, or setting SelectedIndex would be out of range.
			InitializeComponent();
			comboCompression.Items.AddRange(COMPRESSION_NAMES);
			comboAliasText.Items.AddRange(ALIAS_NAMES);
			comboAliasGraphics.Items.AddRange(ALIAS_NAMES);
			comboBlendMode.Items.AddRange(BLEND_NAMES);
			LoadSettings();
		}

		private void LoadSettings()
		{
			// The offered types come from the settings; a null list leaves the combo empty, and
			// then no file type is saved.
			ArrayList fileTypes = (ArrayList)m_oSettings.Get(AConversionSettings.DEF_FILE_TYPE_LIST);
			if(fileTypes != null)
			{
				string fileType = m_oSettings.GetString(AConversionSettings.DEF_FILE_TYPE);
				foreach(SupportedFileType item in fileTypes)
				{
					comboFileType.Items.Add(item);
					// Matched by extension, ignoring case. Selecting here already fires
					// comboFileType_SelectedIndexChanged, so the colour depths are filled once
					// before the explicit call below.
					if(string.Compare(item.Extinsion, fileType, true) == 0)
						comboFileType.SelectedItem = item;
				}
			}
			if(comboFileType.SelectedIndex < 0 && comboFileType.Items.Count > 0)
				comboFileType.SelectedIndex = 0;
			// The stored ID picks the depth when the chosen type offers it; otherwise the first
			// depth is selected.
			FillColorDepths(m_oSettings.GetInt(AConversionSettings.COLOR_DEPTH));

			// A code missing from COMPRESSION_VALUES, such as 6, falls back to index 0, "Flate
			// (high)".
			SelectValue(comboCompression, COMPRESSION_VALUES, m_oSettings.GetInt(AConversionSettings.IMAGE_COMP_TYPE));
			// Clamped to 0–100 because a NumericUpDown at its default range throws on a value
			// outside it.
			numericJpegQuality.Value = Math.Max(0, Math.Min(100, m_oSettings.GetInt(AConversionSettings.IMAGE_JPEG_QUALITY)));

			// "-1" stands for the default resolution, the list's last entry, as on the settings tab.
			ArrayList resolutions = (ArrayList)m_oSettings.Get(AConversionSettings.IMAGE_RES_DPI_LIST);
			if(resolutions != null)
			{
				string dpi = m_oSettings.GetString(AConversionSettings.IMAGE_RES_DPI);
				foreach(string item in resolutions)
				{
					comboResolution.Items.Add(item);
					if(item == dpi)
						comboResolution.SelectedItem = item;
				}
			}
			if(comboResolution.SelectedIndex < 0 && comboResolution.Items.Count > 0)
				comboResolution.SelectedIndex = comboResolution.Items.Count - 1;

			SelectValue(comboAliasText, ALIAS_VALUES, m_oSettings.GetInt(AConversionSettings.IMAGE_ALIAS_TEXT));
			SelectValue(comboAliasGraphics, ALIAS_VALUES, m_oSettings.GetInt(AConversionSettings.IMAGE_ALIAS_GRAPHICS));

			// A stored true means Draft; SaveSettings writes the radio back as "1" or "0" through
			// SetString.
			radioDraft.Checked = m_oSettings.GetBool(AConversionSettings.LINE_QUALITY);
			radioPrint.Checked = !radioDraft.Checked;
			checkLineMerge.Checked = m_oSettings.GetBool(AConversionSettings.LINE_MERGE);
			int blendMode = m_oSettings.GetInt(AConversionSettings.LINE_MERGE_BLENDMODE);
			// An out-of-range index such as 13 or -1 falls back to "Normal".
			comboBlendMode.SelectedIndex = (blendMode >= 0 && blendMode < BLEND_NAMES.Length) ? blendMode : 0;
			// Clamped to 0–1, the spinner's Maximum.
			numericAlpha.Value = (decimal)Math.Max(0, Math.Min(1, m_oSettings.GetDouble(AConversionSettings.LINE_MERGE_ALPHA)));
			// Brings the enabled state of the dependent controls in line with the values just
			// loaded.
			UpdateControls();
		}

		private void SaveSettings()
		{
			SupportedFileType fileType = (SupportedFileType)comboFileType.SelectedItem;
			if(fileType != null)
				m_oSettings.SetString(AConversionSettings.DEF_FILE_TYPE, fileType.Extinsion);
			SupporedColorDepth colorDepth = (SupporedColorDepth)comboColorDepth.SelectedItem;
			if(colorDepth != null)
				m_oSettings.SetString(AConversionSettings.COLOR_DEPTH, colorDepth.ID);

			// LoadSettings leaves every fixed combo with a selection, so these indexes fall within
			// the value arrays.
			m_oSettings.SetString(AConversionSettings.IMAGE_COMP_TYPE, COMPRESSION_VALUES[comboCompression.SelectedIndex]);
			m_oSettings.SetString(AConversionSettings.IMAGE_JPEG_QUALITY, (int)numericJpegQuality.Value);
			// "[Default]" is written as "-1", and any other entry is stored as its text. Empty
			// text writes nothing and keeps the old value.
			if(comboResolution.Text == DEFAULT_DPI)
				m_oSettings.SetString(AConversionSettings.IMAGE_RES_DPI, "-1");
			else if(comboResolution.Text.Length > 0)
				m_oSettings.SetString(AConversionSettings.IMAGE_RES_DPI, comboResolution.Text);
			m_oSettings.SetString(AConversionSettings.IMAGE_ALIAS_TEXT, ALIAS_VALUES[comboAliasText.SelectedIndex]);
			m_oSettings.SetString(AConversionSettings.IMAGE_ALIAS_GRAPHICS, ALIAS_VALUES[comboAliasGraphics.SelectedIndex]);

			m_oSettings.SetString(AConversionSettings.LINE_QUALITY, radioDraft.Checked);
			m_oSettings.SetString(AConversionSettings.LINE_MERGE, checkLineMerge.Checked);
			// The index is stored as it is, matching the order of BLEND_NAMES.
			m_oSettings.SetString(AConversionSettings.LINE_MERGE_BLENDMODE, comboBlendMode.SelectedIndex);
			m_oSettings.SetString(AConversionSettings.LINE_MERGE_ALPHA, (double)numericAlpha.Value);
		}

		/// <summary>
		/// The colour depths the chosen output type offers; keeps pSelectId when it is one of them.
		/// </summary>
		private void FillColorDepths(int pSelectId)
		{
			comboColorDepth.Items.Clear();
			SupportedFileType fileType = (SupportedFileType)comboFileType.SelectedItem;
			if(fileType != null && fileType.ColorDepths != null)
			{
				foreach(SupporedColorDepth item in fileType.ColorDepths)
				{
					comboColorDepth.Items.Add(item);
					if(item.ID == pSelectId)
						comboColorDepth.SelectedItem = item;
				}
			}
			if(comboColorDepth.SelectedIndex < 0 && comboColorDepth.Items.Count > 0)
				comboColorDepth.SelectedIndex = 0;
		}

		private static void SelectValue(ComboBox pCombo, int[] pValues, int pValue)
		{
			// IndexOf gives -1 for an unknown value, which Math.Max turns into 0, the first entry.
			pCombo.SelectedIndex = Math.Max(0, Array.IndexOf(pValues, pValue));
		}

		private void UpdateControls()
		{
			// Math.Max guards against the -1 index a combo has before anything is selected.
			int compression = COMPRESSION_VALUES[Math.Max(0, comboCompression.SelectedIndex)];
			// Quality applies only to the four JPEG codes: 1, 4, 8 and 9 are "JPEG (high)", "JPEG
			// (normal)", "JPEG 12 bit (high)" and "JPEG 12 bit (normal)".
			numericJpegQuality.Enabled = compression == 1 || compression == 4 || compression == 8 || compression == 9;
			comboBlendMode.Enabled = checkLineMerge.Checked;
			numericAlpha.Enabled = checkLineMerge.Checked;
		}

		private void comboFileType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SupporedColorDepth colorDepth = (SupporedColorDepth)comboColorDepth.SelectedItem;
			// Passes the current depth's ID so that it stays selected when the new type offers it.
			// With nothing selected, -1 matches no depth and the first is taken.
			FillColorDepths(colorDepth == null ? -1 : colorDepth.ID);
		}

		private void control_Changed(object sender, System.EventArgs e)
		{
			// Shared by the compression and line merge changes.
			UpdateControls();
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// buttonOk's DialogResult closes the form after this handler, so the settings are
			// written before ShowDialog returns OK.
			SaveSettings();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Only comboFileType, comboCompression, checkLineMerge and buttonOk get event handlers
		/// here, so a new dependent control needs its handler wired as well.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupOutput = new System.Windows.Forms.GroupBox();
			this.labelFileType = new System.Windows.Forms.Label();
			this.comboFileType = new System.Windows.Forms.ComboBox();
			this.labelColorDepth = new System.Windows.Forms.Label();
			this.comboColorDepth = new System.Windows.Forms.ComboBox();
			this.groupImages = new System.Windows.Forms.GroupBox();
			this.labelCompression = new System.Windows.Forms.Label();
			this.comboCompression = new System.Windows.Forms.ComboBox();
			this.labelJpegQuality = new System.Windows.Forms.Label();
			this.numericJpegQuality = new System.Windows.Forms.NumericUpDown();
			this.labelResolution = new System.Windows.Forms.Label();
			this.comboResolution = new System.Windows.Forms.ComboBox();
			this.labelAliasText = new System.Windows.Forms.Label();
			this.comboAliasText = new System.Windows.Forms.ComboBox();
			this.labelAliasGraphics = new System.Windows.Forms.Label();
			this.comboAliasGraphics = new System.Windows.Forms.ComboBox();
			this.groupLines = new System.Windows.Forms.GroupBox();
			this.radioPrint = new System.Windows.Forms.RadioButton();
			this.radioDraft = new System.Windows.Forms.RadioButton();
			this.checkLineMerge = new System.Windows.Forms.CheckBox();
			this.labelBlendMode = new System.Windows.Forms.Label();
			this.comboBlendMode = new System.Windows.Forms.ComboBox();
			this.labelAlpha = new System.Windows.Forms.Label();
			this.numericAlpha = new System.Windows.Forms.NumericUpDown();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericJpegQuality)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAlpha)).BeginInit();
			this.groupOutput.SuspendLayout();
			this.groupImages.SuspendLayout();
			this.groupLines.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupOutput
			// 
			this.groupOutput.Controls.Add(this.labelFileType);
			this.groupOutput.Controls.Add(this.comboFileType);
			this.groupOutput.Controls.Add(this.labelColorDepth);
			this.groupOutput.Controls.Add(this.comboColorDepth);
			this.groupOutput.Location = new System.Drawing.Point(12, 12);
			this.groupOutput.Name = "groupOutput";
			this.groupOutput.Size = new System.Drawing.Size(416, 96);
			this.groupOutput.TabIndex = 0;
			this.groupOutput.TabStop = false;
			this.groupOutput.Text = "Output";
			this.labelFileType.Location = new System.Drawing.Point(12, 28);
			this.labelFileType.Size = new System.Drawing.Size(120, 23);
			this.labelFileType.Text = "File Type:";
			this.comboFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboFileType.Location = new System.Drawing.Point(136, 24);
			this.comboFileType.Name = "comboFileType";
			this.comboFileType.Size = new System.Drawing.Size(264, 25);
			this.comboFileType.TabIndex = 0;
			this.comboFileType.SelectedIndexChanged += new System.EventHandler(this.comboFileType_SelectedIndexChanged);
			this.labelColorDepth.Location = new System.Drawing.Point(12, 62);
			this.labelColorDepth.Size = new System.Drawing.Size(120, 23);
			this.labelColorDepth.Text = "Color Depth:";
			this.comboColorDepth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboColorDepth.Location = new System.Drawing.Point(136, 58);
			this.comboColorDepth.Name = "comboColorDepth";
			this.comboColorDepth.Size = new System.Drawing.Size(264, 25);
			this.comboColorDepth.TabIndex = 1;
			// 
			// groupImages
			// 
			this.groupImages.Controls.Add(this.labelCompression);
			this.groupImages.Controls.Add(this.comboCompression);
			this.groupImages.Controls.Add(this.labelJpegQuality);
			this.groupImages.Controls.Add(this.numericJpegQuality);
			this.groupImages.Controls.Add(this.labelResolution);
			this.groupImages.Controls.Add(this.comboResolution);
			this.groupImages.Controls.Add(this.labelAliasText);
			this.groupImages.Controls.Add(this.comboAliasText);
			this.groupImages.Controls.Add(this.labelAliasGraphics);
			this.groupImages.Controls.Add(this.comboAliasGraphics);
			this.groupImages.Location = new System.Drawing.Point(12, 116);
			this.groupImages.Name = "groupImages";
			this.groupImages.Size = new System.Drawing.Size(416, 196);
			this.groupImages.TabIndex = 1;
			this.groupImages.TabStop = false;
			this.groupImages.Text = "Images";
			this.labelCompression.Location = new System.Drawing.Point(12, 28);
			this.labelCompression.Size = new System.Drawing.Size(120, 23);
			this.labelCompression.Text = "Compression:";
			this.comboCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboCompression.Location = new System.Drawing.Point(136, 24);
			this.comboCompression.Name = "comboCompression";
			this.comboCompression.Size = new System.Drawing.Size(264, 25);
			this.comboCompression.TabIndex = 0;
			this.comboCompression.SelectedIndexChanged += new System.EventHandler(this.control_Changed);
			this.labelJpegQuality.Location = new System.Drawing.Point(12, 62);
			this.labelJpegQuality.Size = new System.Drawing.Size(120, 23);
			this.labelJpegQuality.Text = "JPEG Quality:";
			this.numericJpegQuality.Location = new System.Drawing.Point(136, 58);
			this.numericJpegQuality.Name = "numericJpegQuality";
			this.numericJpegQuality.Size = new System.Drawing.Size(80, 25);
			this.numericJpegQuality.TabIndex = 1;
			this.labelResolution.Location = new System.Drawing.Point(12, 96);
			this.labelResolution.Size = new System.Drawing.Size(120, 23);
			this.labelResolution.Text = "Resolution (dpi):";
			this.comboResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboResolution.Location = new System.Drawing.Point(136, 92);
			this.comboResolution.Name = "comboResolution";
			this.comboResolution.Size = new System.Drawing.Size(120, 25);
			this.comboResolution.TabIndex = 2;
			this.labelAliasText.Location = new System.Drawing.Point(12, 130);
			this.labelAliasText.Size = new System.Drawing.Size(120, 23);
			this.labelAliasText.Text = "Text Anti-Aliasing:";
			this.comboAliasText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAliasText.Location = new System.Drawing.Point(136, 126);
			this.comboAliasText.Name = "comboAliasText";
			this.comboAliasText.Size = new System.Drawing.Size(120, 25);
			this.comboAliasText.TabIndex = 3;
			this.labelAliasGraphics.Location = new System.Drawing.Point(12, 164);
			this.labelAliasGraphics.Size = new System.Drawing.Size(120, 23);
			this.labelAliasGraphics.Text = "Graphics Anti-Aliasing:";
			this.comboAliasGraphics.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAliasGraphics.Location = new System.Drawing.Point(136, 160);
			this.comboAliasGraphics.Name = "comboAliasGraphics";
			this.comboAliasGraphics.Size = new System.Drawing.Size(120, 25);
			this.comboAliasGraphics.TabIndex = 4;
			// 
			// groupLines
			// 
			this.groupLines.Controls.Add(this.radioPrint);
			this.groupLines.Controls.Add(this.radioDraft);
			this.groupLines.Controls.Add(this.checkLineMerge);
			this.groupLines.Controls.Add(this.labelBlendMode);
			this.groupLines.Controls.Add(this.comboBlendMode);
			this.groupLines.Controls.Add(this.labelAlpha);
			this.groupLines.Controls.Add(this.numericAlpha);
			this.groupLines.Location = new System.Drawing.Point(12, 320);
			this.groupLines.Name = "groupLines";
			this.groupLines.Size = new System.Drawing.Size(416, 150);
			this.groupLines.TabIndex = 2;
			this.groupLines.TabStop = false;
			this.groupLines.Text = "Lines";
			this.radioPrint.Location = new System.Drawing.Point(12, 24);
			this.radioPrint.Name = "radioPrint";
			this.radioPrint.Size = new System.Drawing.Size(120, 24);
			this.radioPrint.TabIndex = 0;
			this.radioPrint.Text = "Print";
			this.radioDraft.Location = new System.Drawing.Point(136, 24);
			this.radioDraft.Name = "radioDraft";
			this.radioDraft.Size = new System.Drawing.Size(120, 24);
			this.radioDraft.TabIndex = 1;
			this.radioDraft.Text = "Draft";
			this.checkLineMerge.Location = new System.Drawing.Point(12, 54);
			this.checkLineMerge.Name = "checkLineMerge";
			this.checkLineMerge.Size = new System.Drawing.Size(200, 24);
			this.checkLineMerge.TabIndex = 2;
			this.checkLineMerge.Text = "Line Merge";
			this.checkLineMerge.CheckedChanged += new System.EventHandler(this.control_Changed);
			this.labelBlendMode.Location = new System.Drawing.Point(12, 88);
			this.labelBlendMode.Size = new System.Drawing.Size(120, 23);
			this.labelBlendMode.Text = "Blend Mode:";
			this.comboBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBlendMode.Location = new System.Drawing.Point(136, 84);
			this.comboBlendMode.Name = "comboBlendMode";
			this.comboBlendMode.Size = new System.Drawing.Size(160, 25);
			this.comboBlendMode.TabIndex = 3;
			this.labelAlpha.Location = new System.Drawing.Point(12, 120);
			this.labelAlpha.Size = new System.Drawing.Size(120, 23);
			this.labelAlpha.Text = "Alpha:";
			this.numericAlpha.DecimalPlaces = 2;
			this.numericAlpha.Increment = new decimal(new int[] { 5, 0, 0, 131072 });
			this.numericAlpha.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericAlpha.Location = new System.Drawing.Point(136, 116);
			this.numericAlpha.Name = "numericAlpha";
			this.numericAlpha.Size = new System.Drawing.Size(80, 25);
			this.numericAlpha.TabIndex = 4;
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(258, 482);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(82, 28);
			this.buttonOk.TabIndex = 3;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(346, 482);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// AdvancedSettingsForm
			// 
			this.AcceptButton = this.buttonOk;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(440, 522);
			this.Controls.Add(this.groupOutput);
			this.Controls.Add(this.groupImages);
			this.Controls.Add(this.groupLines);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Advanced Settings";
			((System.ComponentModel.ISupportInitialize)(this.numericJpegQuality)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAlpha)).EndInit();
			this.groupOutput.ResumeLayout(false);
			this.groupImages.ResumeLayout(false);
			this.groupLines.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
