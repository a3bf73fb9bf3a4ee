/*
 * Provides a dialog for editing the text of a stamp, where toolbar buttons insert placeholder
 * tokens such as &[User] or &[Date] at the caret of a single text box. The constructor builds the
 * controls, then replaces their captions with strings from the caller's ResourceManager. A toolbar
 * click maps the button's Tag to a token and passes it to insertMetaData, which replaces the
 * current selection with that token. Callers exchange the edited text through StampText, and the
 * OK and Cancel buttons close the dialog by setting its DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Mirilix.SDK;

namespace Mirilix.Tab
{
	public class CustomizeStampForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxStampText;
		private System.Windows.Forms.ImageList imageListIcons;
		private System.Windows.Forms.ToolBar toolBarIcons;
		private System.Windows.Forms.ToolBarButton toolBarButtonUser;
		private System.Windows.Forms.ToolBarButton toolBarButtonFile;
		private System.Windows.Forms.ToolBarButton toolBarButtonPath;
		private System.Windows.Forms.ToolBarButton toolBarButtonTime;
		private System.Windows.Forms.ToolBarButton toolBarButtonDate;
		private System.Windows.Forms.ToolBarButton toolBarButtonDayDD;
		private System.Windows.Forms.ToolBarButton toolBarButtonMonthMM;
		private System.Windows.Forms.ToolBarButton toolBarButtonYearYYYY;
		private System.Windows.Forms.Label labelInsert;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonHelp;
		/// <summary>
		/// Supplied by the caller and used only by LoadResourceStrings for localized captions.
		/// </summary>
		private ResourceManager resourceManager;

		public CustomizeStampForm(ResourceManager pResourceManager)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
      // Must follow InitializeComponent, because the controls are created there; before that, the
      // first caption assignment would throw and no caption would be set.
      this.resourceManager = pResourceManager; LoadResourceStrings();
		}

    public void LoadResourceStrings()
    {
      PushbuttonPub.log.Log("Tab.CustomizeStampForm.LoadResourceSettings()", "Loading...");
      // Assignments run in order, so a failure leaves the earlier captions localized and the later
      // ones at their default texts. The stamp text box is not touched here.
      try
      {
				buttonOK.Text = this.resourceManager.GetString("buttonOKCustomizeStamp");
				buttonCancel.Text = this.resourceManager.GetString("buttonCancelCustomizeStamp");
				toolBarButtonUser.Text = this.resourceManager.GetString("toolBarButton1");
				toolBarButtonFile.Text = this.resourceManager.GetString("toolBarButton2");
				toolBarButtonPath.Text = this.resourceManager.GetString("toolBarButton3");
				toolBarButtonTime.Text = this.resourceManager.GetString("toolBarButton4");
				toolBarButtonDate.Text = this.resourceManager.GetString("toolBarButton5");
				toolBarButtonDayDD.Text = this.resourceManager.GetString("toolBarButton6");
				toolBarButtonMonthMM.Text = this.resourceManager.GetString("toolBarButton7");
				toolBarButtonYearYYYY.Text = this.resourceManager.GetString("toolBarButton8");
				labelInsert.Text = this.resourceManager.GetString("labelInsertCustomizeStamp");
      }
      catch(Exception exc)
      {
        PushbuttonPub.log.Err("Tab.CustomizeStampForm.LoadResourceStrings()", "Loading Resource Strings Failed", exc);
      }
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the image list, so disposing it also releases the toolbar icons.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CustomizeStampForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxStampText = new System.Windows.Forms.TextBox();
			this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.toolBarIcons = new System.Windows.Forms.ToolBar();
			this.toolBarButtonUser = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonFile = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonPath = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonTime = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDate = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDayDD = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonMonthMM = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonYearYYYY = new System.Windows.Forms.ToolBarButton();
			this.labelInsert = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(232, 120);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(82, 28);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(328, 120);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			// 
			// textBoxStampText
			// 
			this.textBoxStampText.Location = new System.Drawing.Point(16, 80);
			this.textBoxStampText.Name = "textBoxStampText";
			this.textBoxStampText.Size = new System.Drawing.Size(488, 25);
			this.textBoxStampText.TabIndex = 2;
			this.textBoxStampText.Text = "";
			// 
			// imageListIcons
			// 
			this.imageListIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
			this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolBarIcons
			// 
			this.toolBarIcons.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarIcons.AutoSize = false;
			this.toolBarIcons.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                            this.toolBarButtonUser,
                                                                                            this.toolBarButtonFile,
                                                                                            this.toolBarButtonPath,
                                                                                            this.toolBarButtonTime,
                                                                                            this.toolBarButtonDate,
                                                                                            this.toolBarButtonDayDD,
                                                                                            this.toolBarButtonMonthMM,
                                                                                            this.toolBarButtonYearYYYY});
			this.toolBarIcons.ButtonSize = new System.Drawing.Size(46, 40);
			this.toolBarIcons.Divider = false;
			this.toolBarIcons.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBarIcons.DropDownArrows = true;
			this.toolBarIcons.ImageList = this.imageListIcons;
			this.toolBarIcons.Location = new System.Drawing.Point(88, 16);
			this.toolBarIcons.Name = "toolBarIcons";
			this.toolBarIcons.ShowToolTips = true;
			this.toolBarIcons.Size = new System.Drawing.Size(416, 48);
			this.toolBarIcons.TabIndex = 4;
      this.toolBarIcons.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarIcons_ButtonClick);
			// 
			// toolBarButtonUser
			// 
			this.toolBarButtonUser.ImageIndex = 0;
			this.toolBarButtonUser.Tag = "1";
			this.toolBarButtonUser.Text = "User";
			// 
			// toolBarButtonFile
			// 
			this.toolBarButtonFile.ImageIndex = 1;
			this.toolBarButtonFile.Tag = "2";
			this.toolBarButtonFile.Text = "File";
			// 
			// toolBarButtonPath
			// 
			this.toolBarButtonPath.ImageIndex = 2;
			this.toolBarButtonPath.Tag = "3";
			this.toolBarButtonPath.Text = "Path";
			// 
			// toolBarButtonTime
			// 
			this.toolBarButtonTime.ImageIndex = 3;
			this.toolBarButtonTime.Tag = "4";
			this.toolBarButtonTime.Text = "Time";
			// 
			// toolBarButtonDate
			// 
			this.toolBarButtonDate.ImageIndex = 4;
			this.toolBarButtonDate.Tag = "5";
			this.toolBarButtonDate.Text = "Date";
			// 
			// toolBarButtonDayDD
			// 
			this.toolBarButtonDayDD.ImageIndex = 5;
			this.toolBarButtonDayDD.Tag = "6";
			this.toolBarButtonDayDD.Text = "Day";
			// 
			// toolBarButtonMonthMM
			// 
			this.toolBarButtonMonthMM.ImageIndex = 6;
			this.toolBarButtonMonthMM.Tag = "7";
			this.toolBarButtonMonthMM.Text = "Month";
			// 
			// toolBarButtonYearYYYY
			// 
			this.toolBarButtonYearYYYY.ImageIndex = 7;
			this.toolBarButtonYearYYYY.Tag = "8";
			this.toolBarButtonYearYYYY.Text = "Year";
			// 
			// labelInsert
			// 
			this.labelInsert.Location = new System.Drawing.Point(16, 24);
			this.labelInsert.Name = "labelInsert";
			this.labelInsert.Size = new System.Drawing.Size(64, 16);
			this.labelInsert.TabIndex = 5;
			this.labelInsert.Text = "Insert:";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(424, 120);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(82, 28);
			this.buttonHelp.TabIndex = 6;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// CustomizeStampForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(522, 162);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.labelInsert);
			this.Controls.Add(this.toolBarIcons);
			this.Controls.Add(this.textBoxStampText);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CustomizeStampForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Customize Text Stamp";
			this.Load += new System.EventHandler(this.CustomizeStampForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

    public string StampText
		{
      // Reads and writes the text box directly, so a value set before showing the dialog is the
      // starting text.
      get{ return textBoxStampText.Text; }
      set{ textBoxStampText.Text = value; }
		}

    private void CustomizeStampForm_Load(object pzSender, EventArgs pzEvents)
    {
    }

    private void toolBarIcons_ButtonClick(object pzSender, System.Windows.Forms.ToolBarButtonClickEventArgs pzOptions)
    {
      // Tags "1" to "8" are set on the buttons in InitializeComponent; a tag that matches no case
      // inserts nothing.
      switch ((string)( pzOptions.Button.Tag ))
      {
        case "1":
          insertMetaData("&[User]");
          break;

        case "2":
          insertMetaData("&[File]");
          break;

        case "3":
          insertMetaData("&[Path]");
          break;

        case "4":
          insertMetaData("&[Time]");
          break;

        case "5":
          insertMetaData("&[Date]");
          break;

        case "6":
          insertMetaData("&[dd]");
          break;

        case "7":
          insertMetaData("&[mm]");
          break;

        case "8":
          insertMetaData("&[yyyy]");
          break;
      }
    }

    private void insertMetaData(string pzMetaData)
    {
      try
      {
        string lzBeforeReplaceText;
        string lzAfterReplaceText;

        // Text before the selection is kept. With no selection, the token goes in at the caret.
        if (textBoxStampText.SelectionStart > 0)
        {
          lzBeforeReplaceText = textBoxStampText.Text.Substring(0, textBoxStampText.SelectionStart);
        }
        else
        {
          lzBeforeReplaceText = "";
        }
        // Text after the selection is kept, so the selected text itself is dropped. For "abcdef"
        // with start 2 and length 1, before is "ab" and after is "def".
        if ((textBoxStampText.SelectionStart + textBoxStampText.SelectionLength) < textBoxStampText.Text.Length)
        {
          lzAfterReplaceText = textBoxStampText.Text.Substring((textBoxStampText.SelectionStart + textBoxStampText.SelectionLength));
        }
        else
        {
          lzAfterReplaceText = "";
        }
        // Setting Text resets the selection, so the caret is moved past the new token. In the
        // example, "&[User]" gives "ab&[User]def" with the caret at 2 + 7 = 9.
        int liLen = lzBeforeReplaceText.Length + pzMetaData.Length;
        textBoxStampText.Text = lzBeforeReplaceText + pzMetaData + lzAfterReplaceText;
        textBoxStampText.SelectionStart = liLen;
        // Returns focus from the toolbar so typing continues in the text box.
        textBoxStampText.Focus();
      }
      catch (Exception zException)
      {
        // Any failure is shown to the user and the text may be left unchanged.
        MessageBox.Show(zException.ToString());
      }
    }

    private void buttonHelp_Click(object pzSender, System.EventArgs pzEvents)
    {
      PushbuttonPub.ShowHelp(this, 47);
    }
	}
}
