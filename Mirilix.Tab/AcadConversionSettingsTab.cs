/*
 * A settings tab that moves PDF conversion options between the plugin's shared
 * GlobalConversionSettings store and its check boxes, radio buttons and resolution list.
 * LoadSettings fills the controls from the store under the m_bLoading flag, and SaveSettings
 * writes them back under the same keys. OK saves and then calls Update on the store, while Cancel
 * calls Restore. The Advanced button pushes the quality controls into the store, opens a dialog on
 * that same store and reads the results back. A per-user registry value decides whether the
 * block-attribute warning is shown again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Microsoft.Win32;

using Mirilix.SDK;
using Mirilix.SDK.GUI;

namespace Mirilix.Tab
{
	/// <summary>
	/// Mirilix's implementation of ATabin
	/// </summary>
	/// <remarks>
	/// This tab is in charge of cutomizing PDF conversion options.
	/// </remarks>
	public class AcadConversionSettingsTab : ATabin
	{
		#region Fields
		
		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
		private System.Windows.Forms.GroupBox groupBoxTransferPaperSpaceHyperlinks;
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private System.Windows.Forms.Label labelGraphic;
		private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
		private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private System.Windows.Forms.RadioButton radioButtonCurrentTab;
		private System.Windows.Forms.RadioButton radioButtonAllLayoutTabs;
		private System.Windows.Forms.CheckBox checkBoxText;
		private System.Windows.Forms.CheckBox checkBoxViewports;
		private System.Windows.Forms.CheckBox checkBoxBlocksAndXRefs;
		private System.Windows.Forms.CheckBox checkBoxDrawingEntities;
		private System.Windows.Forms.RadioButton radioButtonPrint;
		private System.Windows.Forms.RadioButton radioButtonDraft;
		private System.Windows.Forms.CheckBox checkBoxAppendLayoutName;
		private System.Windows.Forms.CheckBox checkBoxIncludeModel;
		private System.Windows.Forms.RadioButton radioButtonAllModelViews;
		private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
		private System.Windows.Forms.Label labelRasterImage;
		private System.Windows.Forms.Label labelLineVector;
		private System.Windows.Forms.GroupBox groupBoxPDFQuality;
		private System.Windows.Forms.CheckBox checkBoxTransferBlockAttributeData;
		private System.Windows.Forms.CheckBox checkBoxUseLastPDFFolder;
		private System.Windows.Forms.CheckBox checkBoxLineMerge;
		private System.Windows.Forms.Button buttonLineMergeAdvanced;
		private System.Windows.Forms.Label label1;
		
		/// <summary>
		/// Designer container, checked for null in Dispose; InitializeComponent never assigns it,
		/// so it stays null unless other code sets it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		#region Data movement strings
		/// <summary>
		/// Setting keys used by both LoadSettings and SaveSettings, so each control reads and
		/// writes the same entry; the quality keys below are written inline as string literals
		/// instead.
		/// </summary>
		public const String TRANS_TEXT_HLINKS = "TransferTextHlinks";
		public const String TRANS_DRAW_HLINKS = "TransferDrawingHlinks";
		public const String TRANS_BLOCK_HLINKS = "TransferBlockHlinks";
		public const String TRANS_VPORT_HLINKS = "TransferVPortHlinks";
		public const String TRANS_ATTRIBUTES = "TransferAttributes";
		public const String OPEN_IN_VIEWER = "OpenInViewer";
		public const String WHAT_TO_PLOT = "WhatToPlot";
		public const String PROMPT_FILENAME = "PromptForFileName";
		public const String DELETE_PS = "DeleteTargetPs";
		public const String USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
		public const String LAST_PDF_FOLDER = "LastPDFFolder";
		public const String INCLUDE_MODEL = "IncludeModel";
		public const String APPEND_LAYOUT_NAME = "AppendLayoutName";
		#endregion

		/// <summary>
		/// True only while LoadSettings sets controls from code, so the CheckedChanged handler
		/// below can tell those changes apart from user clicks and skip its warning.
		/// </summary>
		private bool m_bLoading;
		#endregion

		public AcadConversionSettingsTab()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpContextID = 40;		// setup for AcadConversion

			m_bLoading = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed children are disposed only on an explicit Dispose call, not during
			// finalization; the base call always runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Public methods, overriden from ATabin.cs
		/// <summary>
		/// Saves plugin settings
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void OnOk(Object sender, EventArgs e)
		{
			// Control values must be written into the store before Update is called, so that
			// Update works on the values the user just chose.
			SaveSettings();
			//Update with the new settings value
			m_oPlugin.GlobalConversionSettings.Update();
		}

		/// <summary>
		/// Cancels dialog without reading plugin settings
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void OnCancel(Object sender, EventArgs e)
		{
			//Restore values
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		/// <summary>
		/// Displays help page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void OnHelp(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Does nothing on this tab
		/// </summary>
		/// <param name="pPubDoc"></param>
		/// <param name="pSheetName"></param>
		public override void OnAddPage(PubDoc pPubDoc, String pSheetName)
		{
		}
		#endregion

		#region Settings
		/// <summary>
		/// Load up settings
		/// </summary>
		public override void LoadSettings()
		{
			// Setting Checked below fires the CheckedChanged handlers; this flag stops the
			// block-attribute handler from prompting during the load.
			m_bLoading = true;
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.LoadSettings()","Loading...");

			//Just DataHash everything...way easier
			checkBoxText.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_TEXT_HLINKS);
			checkBoxDrawingEntities.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_DRAW_HLINKS);
			checkBoxBlocksAndXRefs.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_BLOCK_HLINKS);
			checkBoxViewports.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_VPORT_HLINKS);
			checkBoxTransferBlockAttributeData.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_ATTRIBUTES);
			checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);
			// Value 0 selects Current Tab, 1 All Layout Tabs and 2 All Model Views. Any other
			// value leaves the radio buttons as they were, and SaveSettings then writes 0 unless
			// one of the other two is checked. Checking a radio button here also fires the
			// handlers that enable the sub-options.
			switch (m_oPlugin.GlobalConversionSettings.GetInt (WHAT_TO_PLOT))
			{
				case 0:	this.radioButtonCurrentTab.Checked = true; break;
				case 1:	this.radioButtonAllLayoutTabs.Checked = true; break;
				case 2:	this.radioButtonAllModelViews.Checked = true; break;
			}
			checkBoxUseLastPDFFolder.Checked = m_oPlugin.GlobalConversionSettings.GetBool(USE_LAST_PDF_FOLDER);
			checkBoxAppendLayoutName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(APPEND_LAYOUT_NAME);
			checkBoxIncludeModel.Checked = m_oPlugin.GlobalConversionSettings.GetBool(INCLUDE_MODEL);
			// LineQuality true means Draft. Both buttons are set from the one value, so exactly
			// one of the pair ends up checked.
			radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			
			checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);
			checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
			// The list is rebuilt on every load, so repeated loads do not pile up duplicate
			// entries.
			comboBoxRasterImageQuality.Items.Clear();
			string dpiset = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
			// Each element is cast to string by the foreach, so the stored list must hold only
			// strings.
			ArrayList dpiarr = (ArrayList)m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
			foreach(string dpi in dpiarr)
			{
				comboBoxRasterImageQuality.Items.Add(dpi);
				// In a drop-down list, setting Text to an existing item selects that item.
				if (dpi == dpiset)
					comboBoxRasterImageQuality.Text = dpi;
			}
			// If no item matched the stored DPI, the last item is selected. Example: list
			// "150","300","600" and stored "1200" gives index 2.
			if (comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0)
				comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
			// Cleared here so that later user clicks on the block-attribute box trigger the
			// reminder.
			m_bLoading = false;
		}

		/// <summary>
		/// Saves settings
		/// </summary>
		public void SaveSettings()
		{
			// Called by OnOk and writes every key that LoadSettings reads, using the same key for
			// each control.
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.SaveSettings()","Saving...");
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_TEXT_HLINKS,checkBoxText.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_DRAW_HLINKS,checkBoxDrawingEntities.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_BLOCK_HLINKS,checkBoxBlocksAndXRefs.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_VPORT_HLINKS,checkBoxViewports.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_ATTRIBUTES,checkBoxTransferBlockAttributeData.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER,checkBoxViewResultsInPDFReader.Checked);
			// Mirrors the mapping in LoadSettings. When neither the layout nor the model button is
			// checked, 0 (current tab) is written.
			if (this.radioButtonAllLayoutTabs.Checked)
				m_oPlugin.GlobalConversionSettings.SetString (WHAT_TO_PLOT, 1);
			else if (this.radioButtonAllModelViews.Checked)
				m_oPlugin.GlobalConversionSettings.SetString (WHAT_TO_PLOT, 2);
			else
				m_oPlugin.GlobalConversionSettings.SetString (WHAT_TO_PLOT, 0);
			m_oPlugin.GlobalConversionSettings.SetString (USE_LAST_PDF_FOLDER, checkBoxUseLastPDFFolder.Checked);
			m_oPlugin.GlobalConversionSettings.SetString (APPEND_LAYOUT_NAME, checkBoxAppendLayoutName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString (INCLUDE_MODEL, checkBoxIncludeModel.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality",radioButtonDraft.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME,checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS,checkBoxDeleteTemporaryPostscriptFiles.Checked);
			// The "[Default]" entry is stored as "-1". The Advanced dialog path turns "-1" back
			// into the last list item.
			if (comboBoxRasterImageQuality.Text == "[Default]")
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI","-1");
			else
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI",comboBoxRasterImageQuality.Text);
			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn",checkBoxLineMerge.Checked);
		}

		/// <summary>
		/// Load up strings.
		/// </summary>
		public override void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.LoadResourceStrings()","Loading...");
			// A failure on any string is logged and skips the rest. Controls already set keep
			// their new text, and the others keep the designer's English defaults.
			try
			{
				//Strings located on this tab
				groupBoxGeneral.Text = m_ResourceManager.GetString("groupBoxGeneral");
				checkBoxDeleteTemporaryPostscriptFiles.Text = m_ResourceManager.GetString("checkBoxDeleteTemporaryPostscriptFiles");
				checkBoxViewResultsInPDFReader.Text = m_ResourceManager.GetString("checkBoxViewResultsInPDFReader");
				checkBoxPromptForFileName.Text = m_ResourceManager.GetString("checkBoxPromptForFileName");
				groupBoxWhatToPlot.Text = m_ResourceManager.GetString("groupBoxWhatToPlot");
				radioButtonAllLayoutTabs.Text = m_ResourceManager.GetString("radioButtonAllLayoutTabs");
				radioButtonCurrentTab.Text = m_ResourceManager.GetString("radioButtonCurrentTab");
				radioButtonAllModelViews.Text = m_ResourceManager.GetString("radioButtonAllModelViews");
				checkBoxUseLastPDFFolder.Text = m_ResourceManager.GetString("checkBoxUseLastPDFFolder");
				checkBoxAppendLayoutName.Text = m_ResourceManager.GetString("checkBoxAppendLayoutName");
				checkBoxIncludeModel.Text = m_ResourceManager.GetString("checkBoxIncludeModel");
				groupBoxTransferPaperSpaceHyperlinks.Text = m_ResourceManager.GetString("groupBoxTransferPaperSpaceHyperlinks");
				checkBoxDrawingEntities.Text = m_ResourceManager.GetString("checkBoxDrawingEntities");
				checkBoxBlocksAndXRefs.Text = m_ResourceManager.GetString("checkBoxBlocksAndXRefs");
				checkBoxViewports.Text = m_ResourceManager.GetString("checkBoxViewports");
				checkBoxText.Text = m_ResourceManager.GetString("checkBoxText");
				groupBoxPDFQuality.Text = m_ResourceManager.GetString("groupBoxPDFQuality");
				labelLineVector.Text = m_ResourceManager.GetString("labelLineVector");
				labelRasterImage.Text = m_ResourceManager.GetString("labelRasterImage");
				radioButtonDraft.Text = m_ResourceManager.GetString("radioButtonDraft");
				radioButtonPrint.Text = m_ResourceManager.GetString("radioButtonPrint");
				checkBoxTransferBlockAttributeData.Text = m_ResourceManager.GetString("checkBoxTransferBlockAttributeData");
				// The tab caption also comes from resources, next to the control labels.
				this.Caption = m_ResourceManager.GetString("AcadConversionSettingsTabCaption");
				this.checkBoxLineMerge.Text = m_ResourceManager.GetString("checkBoxLineMerge");
				this.buttonLineMergeAdvanced.Text = m_ResourceManager.GetString("buttonAdvanced");
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.AcadConversionSettingsTab.LoadResourceStrings()","Loading Resource Strings Failed",e);
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AcadConversionSettingsTab));
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxUseLastPDFFolder = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
			this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
			this.radioButtonAllModelViews = new System.Windows.Forms.RadioButton();
			this.checkBoxIncludeModel = new System.Windows.Forms.CheckBox();
			this.checkBoxAppendLayoutName = new System.Windows.Forms.CheckBox();
			this.radioButtonAllLayoutTabs = new System.Windows.Forms.RadioButton();
			this.radioButtonCurrentTab = new System.Windows.Forms.RadioButton();
			this.groupBoxTransferPaperSpaceHyperlinks = new System.Windows.Forms.GroupBox();
			this.checkBoxTransferBlockAttributeData = new System.Windows.Forms.CheckBox();
			this.checkBoxDrawingEntities = new System.Windows.Forms.CheckBox();
			this.checkBoxBlocksAndXRefs = new System.Windows.Forms.CheckBox();
			this.checkBoxViewports = new System.Windows.Forms.CheckBox();
			this.checkBoxText = new System.Windows.Forms.CheckBox();
			this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.labelLineVector = new System.Windows.Forms.Label();
			this.labelRasterImage = new System.Windows.Forms.Label();
			this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.labelGraphic = new System.Windows.Forms.Label();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxWhatToPlot.SuspendLayout();
			this.groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
			this.groupBoxPDFQuality.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxUseLastPDFFolder);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
			this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
			this.groupBoxGeneral.Location = new System.Drawing.Point(16, 16);
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.Size = new System.Drawing.Size(344, 184);
			this.groupBoxGeneral.TabIndex = 0;
			this.groupBoxGeneral.TabStop = false;
			this.groupBoxGeneral.Text = "General";
			// 
			// checkBoxUseLastPDFFolder
			// 
			this.checkBoxUseLastPDFFolder.Location = new System.Drawing.Point(24, 124);
			this.checkBoxUseLastPDFFolder.Name = "checkBoxUseLastPDFFolder";
			this.checkBoxUseLastPDFFolder.Size = new System.Drawing.Size(304, 24);
			this.checkBoxUseLastPDFFolder.TabIndex = 3;
			this.checkBoxUseLastPDFFolder.Text = "Use Last Saved PDF Folder";
			// 
			// checkBoxDeleteTemporaryPostscriptFiles
			// 
			this.checkBoxDeleteTemporaryPostscriptFiles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxDeleteTemporaryPostscriptFiles.Location = new System.Drawing.Point(24, 92);
			this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
			this.checkBoxDeleteTemporaryPostscriptFiles.Size = new System.Drawing.Size(304, 24);
			this.checkBoxDeleteTemporaryPostscriptFiles.TabIndex = 2;
			this.checkBoxDeleteTemporaryPostscriptFiles.Text = "Delete Temporary Postscript Files";
			// 
			// checkBoxViewResultsInPDFReader
			// 
			this.checkBoxViewResultsInPDFReader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxViewResultsInPDFReader.Location = new System.Drawing.Point(24, 60);
			this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
			this.checkBoxViewResultsInPDFReader.Size = new System.Drawing.Size(304, 24);
			this.checkBoxViewResultsInPDFReader.TabIndex = 1;
			this.checkBoxViewResultsInPDFReader.Text = "Show Results in Viewer";
			// 
			// checkBoxPromptForFileName
			// 
			this.checkBoxPromptForFileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxPromptForFileName.Location = new System.Drawing.Point(24, 28);
			this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
			this.checkBoxPromptForFileName.Size = new System.Drawing.Size(304, 24);
			this.checkBoxPromptForFileName.TabIndex = 0;
			this.checkBoxPromptForFileName.Text = "Prompt for File Name";
			// 
			// groupBoxWhatToPlot
			// 
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllModelViews);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxIncludeModel);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxAppendLayoutName);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllLayoutTabs);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentTab);
			this.groupBoxWhatToPlot.Location = new System.Drawing.Point(376, 16);
			this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
			this.groupBoxWhatToPlot.Size = new System.Drawing.Size(328, 184);
			this.groupBoxWhatToPlot.TabIndex = 1;
			this.groupBoxWhatToPlot.TabStop = false;
			this.groupBoxWhatToPlot.Text = "What to Plot";
			// 
			// radioButtonAllModelViews
			// 
			this.radioButtonAllModelViews.Location = new System.Drawing.Point(24, 146);
			this.radioButtonAllModelViews.Name = "radioButtonAllModelViews";
			this.radioButtonAllModelViews.Size = new System.Drawing.Size(232, 24);
			this.radioButtonAllModelViews.TabIndex = 4;
			this.radioButtonAllModelViews.Text = "All Model Views";
			// 
			// checkBoxIncludeModel
			// 
			this.checkBoxIncludeModel.Enabled = false;
			this.checkBoxIncludeModel.Location = new System.Drawing.Point(56, 109);
			this.checkBoxIncludeModel.Name = "checkBoxIncludeModel";
			this.checkBoxIncludeModel.Size = new System.Drawing.Size(232, 24);
			this.checkBoxIncludeModel.TabIndex = 3;
			this.checkBoxIncludeModel.Text = "Include Model Space";
			// 
			// checkBoxAppendLayoutName
			// 
			this.checkBoxAppendLayoutName.Enabled = false;
			this.checkBoxAppendLayoutName.Location = new System.Drawing.Point(56, 52);
			this.checkBoxAppendLayoutName.Name = "checkBoxAppendLayoutName";
			this.checkBoxAppendLayoutName.Size = new System.Drawing.Size(232, 24);
			this.checkBoxAppendLayoutName.TabIndex = 2;
			this.checkBoxAppendLayoutName.Text = "Append Layout Name";
			// 
			// radioButtonAllLayoutTabs
			// 
			this.radioButtonAllLayoutTabs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonAllLayoutTabs.Location = new System.Drawing.Point(24, 85);
			this.radioButtonAllLayoutTabs.Name = "radioButtonAllLayoutTabs";
			this.radioButtonAllLayoutTabs.Size = new System.Drawing.Size(232, 24);
			this.radioButtonAllLayoutTabs.TabIndex = 1;
			this.radioButtonAllLayoutTabs.Text = "All Layout Tabs";
			this.radioButtonAllLayoutTabs.CheckedChanged += new System.EventHandler(this.radioButtonAllLayoutTabs_CheckedChanged);
			// 
			// radioButtonCurrentTab
			// 
			this.radioButtonCurrentTab.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonCurrentTab.Location = new System.Drawing.Point(24, 28);
			this.radioButtonCurrentTab.Name = "radioButtonCurrentTab";
			this.radioButtonCurrentTab.Size = new System.Drawing.Size(232, 24);
			this.radioButtonCurrentTab.TabIndex = 0;
			this.radioButtonCurrentTab.Text = "Current Tab";
			this.radioButtonCurrentTab.CheckedChanged += new System.EventHandler(this.radioButtonCurrentTab_CheckedChanged);
			// 
			// groupBoxTransferPaperSpaceHyperlinks
			// 
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxTransferBlockAttributeData);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxDrawingEntities);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxBlocksAndXRefs);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxViewports);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxText);
			this.groupBoxTransferPaperSpaceHyperlinks.Location = new System.Drawing.Point(16, 216);
			this.groupBoxTransferPaperSpaceHyperlinks.Name = "groupBoxTransferPaperSpaceHyperlinks";
			this.groupBoxTransferPaperSpaceHyperlinks.Size = new System.Drawing.Size(344, 152);
			this.groupBoxTransferPaperSpaceHyperlinks.TabIndex = 2;
			this.groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
			this.groupBoxTransferPaperSpaceHyperlinks.Text = "Transfer Hyperlinks and Attributes";
			// 
			// checkBoxTransferBlockAttributeData
			// 
			this.checkBoxTransferBlockAttributeData.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxTransferBlockAttributeData.Location = new System.Drawing.Point(24, 112);
			this.checkBoxTransferBlockAttributeData.Name = "checkBoxTransferBlockAttributeData";
			this.checkBoxTransferBlockAttributeData.Size = new System.Drawing.Size(296, 20);
			this.checkBoxTransferBlockAttributeData.TabIndex = 4;
			this.checkBoxTransferBlockAttributeData.Text = "Block Attribute Data";
			this.checkBoxTransferBlockAttributeData.CheckedChanged += new System.EventHandler(this.checkBoxTransferBlockAttributeData_CheckedChanged);
			// 
			// checkBoxDrawingEntities
			// 
			this.checkBoxDrawingEntities.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxDrawingEntities.Location = new System.Drawing.Point(160, 60);
			this.checkBoxDrawingEntities.Name = "checkBoxDrawingEntities";
			this.checkBoxDrawingEntities.Size = new System.Drawing.Size(160, 24);
			this.checkBoxDrawingEntities.TabIndex = 3;
			this.checkBoxDrawingEntities.Text = "Drawing Entities";
			// 
			// checkBoxBlocksAndXRefs
			// 
			this.checkBoxBlocksAndXRefs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxBlocksAndXRefs.Location = new System.Drawing.Point(160, 28);
			this.checkBoxBlocksAndXRefs.Name = "checkBoxBlocksAndXRefs";
			this.checkBoxBlocksAndXRefs.Size = new System.Drawing.Size(160, 24);
			this.checkBoxBlocksAndXRefs.TabIndex = 2;
			this.checkBoxBlocksAndXRefs.Text = "Blocks and Xrefs";
			// 
			// checkBoxViewports
			// 
			this.checkBoxViewports.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxViewports.Location = new System.Drawing.Point(24, 60);
			this.checkBoxViewports.Name = "checkBoxViewports";
			this.checkBoxViewports.Size = new System.Drawing.Size(144, 24);
			this.checkBoxViewports.TabIndex = 1;
			this.checkBoxViewports.Text = "Viewports";
			// 
			// checkBoxText
			// 
			this.checkBoxText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxText.Location = new System.Drawing.Point(24, 28);
			this.checkBoxText.Name = "checkBoxText";
			this.checkBoxText.Size = new System.Drawing.Size(144, 24);
			this.checkBoxText.TabIndex = 0;
			this.checkBoxText.Text = "Text";
			// 
			// groupBoxPDFQuality
			// 
			this.groupBoxPDFQuality.Controls.Add(this.label1);
			this.groupBoxPDFQuality.Controls.Add(this.buttonLineMergeAdvanced);
			this.groupBoxPDFQuality.Controls.Add(this.checkBoxLineMerge);
			this.groupBoxPDFQuality.Controls.Add(this.labelLineVector);
			this.groupBoxPDFQuality.Controls.Add(this.labelRasterImage);
			this.groupBoxPDFQuality.Controls.Add(this.comboBoxRasterImageQuality);
			this.groupBoxPDFQuality.Controls.Add(this.radioButtonDraft);
			this.groupBoxPDFQuality.Controls.Add(this.radioButtonPrint);
			this.groupBoxPDFQuality.Location = new System.Drawing.Point(376, 216);
			this.groupBoxPDFQuality.Name = "groupBoxPDFQuality";
			this.groupBoxPDFQuality.Size = new System.Drawing.Size(328, 152);
			this.groupBoxPDFQuality.TabIndex = 3;
			this.groupBoxPDFQuality.TabStop = false;
			this.groupBoxPDFQuality.Text = "Plot Quality";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(184, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 23);
			this.label1.TabIndex = 13;
			this.label1.Text = "dpi";
			// 
			// buttonLineMergeAdvanced
			// 
			this.buttonLineMergeAdvanced.Location = new System.Drawing.Point(216, 116);
			this.buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
			this.buttonLineMergeAdvanced.Size = new System.Drawing.Size(96, 28);
			this.buttonLineMergeAdvanced.TabIndex = 12;
			this.buttonLineMergeAdvanced.Text = "Advanced...";
			this.buttonLineMergeAdvanced.Click += new System.EventHandler(this.buttonLineMergeAdvanced_Click);
			// 
			// checkBoxLineMerge
			// 
			this.checkBoxLineMerge.Font = new System.Drawing.Font("Arial", 9F);
			this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 120);
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.Size = new System.Drawing.Size(168, 24);
			this.checkBoxLineMerge.TabIndex = 10;
			this.checkBoxLineMerge.Text = "Line Merge";
			// 
			// labelLineVector
			// 
			this.labelLineVector.Location = new System.Drawing.Point(24, 26);
			this.labelLineVector.Name = "labelLineVector";
			this.labelLineVector.Size = new System.Drawing.Size(52, 23);
			this.labelLineVector.TabIndex = 4;
			this.labelLineVector.Text = "Line:";
			// 
			// labelRasterImage
			// 
			this.labelRasterImage.Location = new System.Drawing.Point(24, 64);
			this.labelRasterImage.Name = "labelRasterImage";
			this.labelRasterImage.Size = new System.Drawing.Size(56, 23);
			this.labelRasterImage.TabIndex = 3;
			this.labelRasterImage.Text = "Image:";
			// 
			// comboBoxRasterImageQuality
			// 
			this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRasterImageQuality.ItemHeight = 17;
			this.comboBoxRasterImageQuality.Location = new System.Drawing.Point(80, 60);
			this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
			this.comboBoxRasterImageQuality.Size = new System.Drawing.Size(96, 25);
			this.comboBoxRasterImageQuality.TabIndex = 2;
			// 
			// radioButtonDraft
			// 
			this.radioButtonDraft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonDraft.Location = new System.Drawing.Point(160, 26);
			this.radioButtonDraft.Name = "radioButtonDraft";
			this.radioButtonDraft.Size = new System.Drawing.Size(88, 24);
			this.radioButtonDraft.TabIndex = 1;
			this.radioButtonDraft.Text = "Draft";
			// 
			// radioButtonPrint
			// 
			this.radioButtonPrint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonPrint.Location = new System.Drawing.Point(80, 26);
			this.radioButtonPrint.Name = "radioButtonPrint";
			this.radioButtonPrint.Size = new System.Drawing.Size(80, 24);
			this.radioButtonPrint.TabIndex = 0;
			this.radioButtonPrint.Text = "Print";
			// 
			// panelGraphic
			// 
			this.panelGraphic.BackColor = System.Drawing.Color.White;
			this.panelGraphic.Controls.Add(this.labelGraphic);
			this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
			this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panelGraphic.Location = new System.Drawing.Point(0, 384);
			this.panelGraphic.Name = "panelGraphic";
			this.panelGraphic.Size = new System.Drawing.Size(720, 96);
			this.panelGraphic.TabIndex = 6;
			this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
			// 
			// labelGraphic
			// 
			this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelGraphic.Location = new System.Drawing.Point(352, 40);
			this.labelGraphic.Name = "labelGraphic";
			this.labelGraphic.Size = new System.Drawing.Size(360, 24);
			this.labelGraphic.TabIndex = 1;
			this.labelGraphic.Text = "Copyright 2002-2004 Mirilix Software, Inc.";
			// 
			// pictureBoxGraphic
			// 
			this.pictureBoxGraphic.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxGraphic.TabIndex = 0;
			this.pictureBoxGraphic.TabStop = false;
			// 
			// AcadConversionSettingsTab
			// 
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxPDFQuality);
			this.Controls.Add(this.groupBoxTransferPaperSpaceHyperlinks);
			this.Controls.Add(this.groupBoxWhatToPlot);
			this.Controls.Add(this.groupBoxGeneral);
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.Name = "AcadConversionSettingsTab";
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxWhatToPlot.ResumeLayout(false);
			this.groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
			this.groupBoxPDFQuality.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Opens the company webpage.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void panelGraphic_Click(object sender, System.EventArgs e)
		{
			// Starts the address with the shell's default handler. Clicks that land on the child
			// label or picture go to those controls, not to the panel.
			System.Diagnostics.Process.Start("http://www.mirilix.example");
		}

		/// <summary>
		/// Enabled sub-check if all tabs is checked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButtonAllLayoutTabs_CheckedChanged(object sender, System.EventArgs e)
		{
			// Include Model starts disabled in the designer and is enabled only while All Layout
			// Tabs is checked. Selecting another button unchecks this one, fires the handler again
			// and disables it.
			checkBoxIncludeModel.Enabled = radioButtonAllLayoutTabs.Checked;
		}

		private void radioButtonCurrentTab_CheckedChanged(object sender, System.EventArgs e)
		{
			// Append Layout Name is likewise enabled only while Current Tab is checked.
			checkBoxAppendLayoutName.Enabled = radioButtonCurrentTab.Checked;
		}

		private void buttonLineMergeAdvanced_Click(object sender, System.EventArgs e)
		{
			// The dialog works on the shared store, so the unsaved Line, Image and Line Merge
			// choices are written into it first. These writes stay in the store even if the dialog
			// is closed without OK.
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality",radioButtonDraft.Checked);
			if (comboBoxRasterImageQuality.Text == "[Default]")
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI","-1");
			else
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI",comboBoxRasterImageQuality.Text);
			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn",checkBoxLineMerge.Checked);
			// The dialog receives the same settings object, not a copy made here, so its changes
			// show up in the store read back below.
			AdvancedSettingsForm frm = new Mirilix.SDK.GUI.AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings);
			if (frm.ShowDialog()==DialogResult.OK)
			{
				// After OK, the three quality controls are refreshed from the store, using the
				// same rules as LoadSettings.
				radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
				try
				{
					string tmp = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
					// "-1" maps to the last item, matching SaveSettings. With an empty list
					// Count-1 is -1, which clears the selection.
					if (tmp=="-1")
						comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count-1;
					else
						comboBoxRasterImageQuality.Text = tmp;
				}
				catch (Exception)
				{
				}
			}
			// Disposed whatever the dialog result was, because a form shown with ShowDialog is not
			// disposed when it closes.
			frm.Dispose();
		}

		#endregion

		#region Methods handling hyperlink transferring stuff
		private void checkBoxTransferBlockAttributeData_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only user changes made while the tab is showing can prompt. Loads and hidden updates
			// are ignored.
			if (!m_bLoading && Visible)
			{
				//Keep showing the message only until the user declines further reminders.
				String show=ReadRegistryAuto("BlockAttribRemindAgain","1");
				// A missing value reads as "1", so the reminder shows until the user turns it off.
				if (show=="1")
				{
					// Prompts only when the box becomes checked, not when it is cleared. Answering
					// No stores "0", which suppresses all later prompts for this user.
					if (checkBoxTransferBlockAttributeData.Checked && 
						PushbuttonPub.MsgBox(this.FindForm().Handle,"MSG_WARN_BLOCKATTRIB")==DialogResult.No)
						WriteRegistryAuto("BlockAttribRemindAgain","0");
				}
			}
		}

		/// <summary>
		/// Reads from HKCU, using the default when the value is missing.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		private String ReadRegistryAuto(String name, String defaultValue)
		{
			// The default is returned both when the subkey is missing and when the value is
			// missing.
			String ret = defaultValue;
			// The key is opened read-only. When the key is absent, the default is returned.
			RegistryKey key2 = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD");
			// OpenSubKey returns null for a missing key instead of throwing, so the default stays
			// in place.
			if (key2!=null)
			{
				// The value is cast to String, so it must have been stored as a string, which
				// WriteRegistryAuto does.
				ret = (String)key2.GetValue(name,defaultValue);
				key2.Close();
			}
			return ret;
		}

		/// <summary>
		/// Writes to HKCU ONLY
		/// </summary>
		/// <param name="name"></param>
		/// <param name="val"></param>
		private void WriteRegistryAuto(String name, String val)
		{
			// CreateSubKey opens the per-user key for writing, creating it first if it does not
			// exist.
			RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD");
			if (key!=null)
			{
				// The value is written as a string, which matches the String cast in
				// ReadRegistryAuto.
				key.SetValue(name,val);
				key.Close();
			}
		}

		#endregion
	}
}
