/*
 * Edits publish preferences held in a DataHash and stores them as string values under a per-user
 * registry key. Loading, started by the form's Load event or on demand by GetPrefs, opens the key,
 * copies each named value (or its default) into the hash and closes it. UpdateControls then shows
 * the hash in the check boxes and combo boxes. OK copies the controls back into the hash, and
 * SavePrefs writes each key out again. The registryKey field is shared by the load and save
 * helpers, so LoadPref and SavePref only work while LoadPrefs or SavePrefs has the key open.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.Interop.MSMAPI32;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Publish options dialog.
/// </summary>
internal class SettingsForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.GroupBox groupPublish;
	private System.Windows.Forms.CheckBox checkDebug;
	private System.Windows.Forms.CheckBox checkZip;
	private System.Windows.Forms.CheckBox checkIncremental;
	private System.Windows.Forms.Label labelDisplaySize;
	private System.Windows.Forms.Label labelJpegQuality;
	private System.Windows.Forms.ComboBox comboDisplaySize;
	private System.Windows.Forms.ComboBox comboJpegQuality;
	private System.Windows.Forms.Button buttonOk;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonHelp;
	private System.Windows.Forms.CheckBox checkGallery;
	private System.Windows.Forms.GroupBox groupResize;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	private Microsoft.Win32.RegistryKey registryKey = null;

	/// <summary>
	/// Holds every preference by name; the controls, the registry and callers of GetPrefs all use
	/// this one instance.
	/// </summary>
	private Mirilix.SDK.DataHash prefs = null;

	/// <summary>
	/// Stays true until LoadPrefs runs, so GetPrefs can load on first use even if the form is never
	/// shown.
	/// </summary>
	bool needsLoad = true;


	/// <summary>
	/// Constructor
	/// </summary>
	public SettingsForm()
	{
		//
		// Required for Windows Form Designer support
		//
		this.InitializeComponent();

		prefs = new DataHash();
		needsLoad = true;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support -- do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.groupPublish = new System.Windows.Forms.GroupBox();
		this.checkGallery = new System.Windows.Forms.CheckBox();
		this.checkIncremental = new System.Windows.Forms.CheckBox();
		this.checkDebug = new System.Windows.Forms.CheckBox();
		this.checkZip = new System.Windows.Forms.CheckBox();
		this.groupResize = new System.Windows.Forms.GroupBox();
		this.comboDisplaySize = new System.Windows.Forms.ComboBox();
		this.comboJpegQuality = new System.Windows.Forms.ComboBox();
		this.labelDisplaySize = new System.Windows.Forms.Label();
		this.labelJpegQuality = new System.Windows.Forms.Label();
		this.buttonOk = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonHelp = new System.Windows.Forms.Button();
		this.groupPublish.SuspendLayout();
		this.groupResize.SuspendLayout();
		this.SuspendLayout();
		// 
		// groupPublish
		// 
		this.groupPublish.Controls.Add(this.checkGallery);
		this.groupPublish.Controls.Add(this.checkIncremental);
		this.groupPublish.Controls.Add(this.checkDebug);
		this.groupPublish.Controls.Add(this.checkZip);
		this.groupPublish.Location = new System.Drawing.Point(16, 16);
		this.groupPublish.Name = StringDecoder.Decode("=(5/*\u00185\"\u001D?4?(;6");
		this.groupPublish.Size = new System.Drawing.Size(272, 184);
		this.groupPublish.TabIndex = 6;
		this.groupPublish.TabStop = false;
		this.groupPublish.Text = StringDecoder.Decode("\u001D?4?(;6");
		// 
		// checkGallery
		// 
		this.checkGallery.Location = new System.Drawing.Point(24, 128);
		this.checkGallery.Name = StringDecoder.Decode("92?91\u00185\"\t25-\t.;(./*");
		this.checkGallery.Size = new System.Drawing.Size(232, 24);
		this.checkGallery.TabIndex = 4;
		this.checkGallery.Text = "";
		// 
		// checkIncremental
		// 
		this.checkIncremental.Location = new System.Drawing.Point(24, 96);
		this.checkIncremental.Name = StringDecoder.Decode("92?91\u00185\"\t36?4.\n(59?))34=");
		this.checkIncremental.Size = new System.Drawing.Size(232, 24);
		this.checkIncremental.TabIndex = 3;
		this.checkIncremental.Text = "";
		// 
		// checkDebug
		// 
		this.checkDebug.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.checkDebug.Location = new System.Drawing.Point(24, 64);
		this.checkDebug.Name = StringDecoder.Decode("92?91\u00185\"\u001E?6?.?\u000E?7*5(;(#\n5).)9(3*.\u001C36?)");
		this.checkDebug.Size = new System.Drawing.Size(232, 24);
		this.checkDebug.TabIndex = 2;
		this.checkDebug.Text = "";
		// 
		// checkZip
		// 
		this.checkZip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.checkZip.Location = new System.Drawing.Point(24, 32);
		this.checkZip.Name = StringDecoder.Decode("92?91\u00185\"\u000C3?-\u0008?)/6.)\u00134\n\u001E\u001C\u0008?;>?(");
		this.checkZip.Size = new System.Drawing.Size(232, 24);
		this.checkZip.TabIndex = 1;
		this.checkZip.Text = "";
		// 
		// groupResize
		// 
		this.groupResize.Controls.Add(this.comboDisplaySize);
		this.groupResize.Controls.Add(this.comboJpegQuality);
		this.groupResize.Controls.Add(this.labelDisplaySize);
		this.groupResize.Controls.Add(this.labelJpegQuality);
		this.groupResize.Location = new System.Drawing.Point(304, 16);
		this.groupResize.Name = StringDecoder.Decode("=(5/*\u00185\"\u001B>>\u001E(;-34=\u001E?<;/6.)");
		this.groupResize.Size = new System.Drawing.Size(280, 184);
		this.groupResize.TabIndex = 9;
		this.groupResize.TabStop = false;
		this.groupResize.Text = StringDecoder.Decode("\u001B>>z\u001E(;-34=z\u001E?<;/6.)");
		// 
		// comboDisplaySize
		// 
		this.comboDisplaySize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboDisplaySize.Items.AddRange(new object[] {
												 "",
												 StringDecoder.Decode("\u00175>?6"),
												 "640x480",
												 StringDecoder.Decode("\u001B66z\u0016;#5/.)")});
		this.comboDisplaySize.Location = new System.Drawing.Point(104, 32);
		this.comboDisplaySize.Name = StringDecoder.Decode("95785\u00185\"\u001E?<;/6.\u0016;#5/.");
		this.comboDisplaySize.Size = new System.Drawing.Size(160, 25);
		this.comboDisplaySize.TabIndex = 0;
		// 
		// comboJpegQuality
		// 
		this.comboJpegQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboJpegQuality.Items.AddRange(new object[] {
												 StringDecoder.Decode("\u001E?<;/6."),
												 StringDecoder.Decode("\u0019/).57"),
												 StringDecoder.Decode("\u001D658;6")});
		this.comboJpegQuality.Location = new System.Drawing.Point(104, 80);
		this.comboJpegQuality.Name = StringDecoder.Decode("95785\u00185\"\u001E?<;/6.\n;=?\t?./*");
		this.comboJpegQuality.Size = new System.Drawing.Size(160, 25);
		this.comboJpegQuality.TabIndex = 1;
		// 
		// labelDisplaySize
		// 
		this.labelDisplaySize.Location = new System.Drawing.Point(8, 32);
		this.labelDisplaySize.Name = StringDecoder.Decode("6;8?6\u001E?<;/6.\u0016;#5/.");
		this.labelDisplaySize.Size = new System.Drawing.Size(96, 25);
		this.labelDisplaySize.TabIndex = 2;
		this.labelDisplaySize.Text = StringDecoder.Decode("\u0016;#5/.`");
		this.labelDisplaySize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// labelJpegQuality
		// 
		this.labelJpegQuality.Location = new System.Drawing.Point(8, 80);
		this.labelJpegQuality.Name = StringDecoder.Decode("6;8?6\u001E?<;/6.\t*;=?\t?./*");
		this.labelJpegQuality.Size = new System.Drawing.Size(96, 25);
		this.labelJpegQuality.TabIndex = 3;
		this.labelJpegQuality.Text = "JPEG Quality:";
		this.labelJpegQuality.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// buttonOk
		// 
		this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOk.Location = new System.Drawing.Point(328, 216);
		this.buttonOk.Name = StringDecoder.Decode("8/..54\u00151");
		this.buttonOk.Size = new System.Drawing.Size(82, 28);
		this.buttonOk.TabIndex = 10;
		this.buttonOk.Text = StringDecoder.Decode("\u0015\u0011");
		this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Location = new System.Drawing.Point(416, 216);
		this.buttonCancel.Name = StringDecoder.Decode("8/..54\u0019;4?6");
		this.buttonCancel.Size = new System.Drawing.Size(82, 28);
		this.buttonCancel.TabIndex = 11;
		this.buttonCancel.Text = StringDecoder.Decode("\u0019;49?6");
		// 
		// buttonHelp
		// 
		this.buttonHelp.Location = new System.Drawing.Point(504, 216);
		this.buttonHelp.Name = StringDecoder.Decode("8/..54\u0012?6*");
		this.buttonHelp.Size = new System.Drawing.Size(82, 28);
		this.buttonHelp.TabIndex = 12;
		this.buttonHelp.Text = StringDecoder.Decode("\u0012?6*");
		this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
		// 
		// SettingsForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
		this.ClientSize = new System.Drawing.Size(602, 258);
		this.Controls.Add(this.buttonHelp);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.buttonOk);
		this.Controls.Add(this.groupResize);
		this.Controls.Add(this.groupPublish);
		this.Font = new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = StringDecoder.Decode("\u0018;.92\u0015*.354)\u001C5(7");
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = StringDecoder.Decode("\u0018;.92z\u0015*.354)");
		this.Load += new System.EventHandler(this.SettingsForm_Load);
		this.groupPublish.ResumeLayout(false);
		this.groupResize.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion


	private void SettingsForm_Load(object sender, EventArgs e)
	{
		LoadPrefs();
		this.UpdateControls();
	}

	public void UpdateControls()
	{
		checkZip.Checked = prefs.GetBool(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("));
		checkDebug.Checked = prefs.GetBool(StringDecoder.Decode("\u001E?6?.?\n)"));
		checkIncremental.Checked = prefs.GetBool(StringDecoder.Decode("\t36?4.\n65."));
		checkGallery.Checked = prefs.GetBool(StringDecoder.Decode("\t25-\u00154\t.;(./*"));
		// The stored int is used directly as SelectedIndex, so it must fit the item list (0 to 3
		// here, 0 to 2 for quality) or the setter throws.
		comboDisplaySize.SelectedIndex = prefs.GetInt(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."));
		comboJpegQuality.SelectedIndex = prefs.GetInt(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"));
	}

	private void buttonOk_Click(object sender, EventArgs e)
	{
		prefs.Set(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("), checkZip.Checked);
		prefs.Set(StringDecoder.Decode("\u001E?6?.?\n)"), checkDebug.Checked);
		prefs.Set(StringDecoder.Decode("\t36?4.\n65."), checkIncremental.Checked);
		prefs.Set(StringDecoder.Decode("\t25-\u00154\t.;(./*"), checkGallery.Checked);
		prefs.Set(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."), comboDisplaySize.SelectedIndex);
		prefs.Set(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"), comboJpegQuality.SelectedIndex);
		// The button's DialogResult closes the dialog after this handler, so the values are saved
		// before it closes.
		this.SavePrefs();

	}

	public DataHash GetPrefs()
	{
		if(needsLoad)
			LoadPrefs();

		return prefs;
	}

	public string GetDisplaySizeText() 
	{ 
		// Uses the combo box as a lookup from the stored index to its item text; this also moves
		// the combo's selection.
		comboDisplaySize.SelectedIndex = this.GetPrefs().GetInt(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."));
		return comboDisplaySize.Text;
	}
			
	public string GetJpegQualityText() 
	{ 
		comboJpegQuality.SelectedIndex = this.GetPrefs().GetInt(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"));
		return comboJpegQuality.Text;
	}

	// Read user prefs from registry
	public void LoadPrefs() 
	{
		registryKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Publish_8\\");
		
		if(registryKey != null)
		{
			this.LoadPref(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("), StringDecoder.Decode("j"));
			this.LoadPref(StringDecoder.Decode("\u001E?6?.?\n)"), StringDecoder.Decode("k"));
			this.LoadPref(StringDecoder.Decode("\t36?4.\n65."), StringDecoder.Decode("k"));
			this.LoadPref(StringDecoder.Decode("\t25-\u00154\t.;(./*"), StringDecoder.Decode("k"));
			// This key and the next have no control on the form, but they are loaded and saved so
			// their values are kept.
			this.LoadPref(StringDecoder.Decode("\u001634?\u000B/;63.#"), StringDecoder.Decode("j"));
			this.LoadPref(StringDecoder.Decode("\u001058\u0015*.354)\u001C36?"), "");
			this.LoadPref(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."), StringDecoder.Decode("j"));
			this.LoadPref(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"), StringDecoder.Decode("j"));
			registryKey.Close();
		}

		// Cleared even when the key could not be opened, so GetPrefs does not retry a failed load.
		needsLoad = false;
	}

	private void LoadPref(string name, object defaultValue)
	{
		string value = null;
		try
		{
			// A missing value yields the default; a non-string value makes the cast throw, and the
			// default is used instead.
			value = (string) registryKey.GetValue(name, defaultValue);
		}
		catch(Exception)
		{
			value = (string) defaultValue;
		}

		if(value != null)
			prefs.Set(name,value);
	}

	public void SavePrefs()
	{
		try
		{
			registryKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Publish_8\\");
		
			if(registryKey != null)
			{
				this.SavePref(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("));
				this.SavePref(StringDecoder.Decode("\u001E?6?.?\n)"));
				this.SavePref(StringDecoder.Decode("\t36?4.\n65."));
				this.SavePref(StringDecoder.Decode("\t25-\u00154\t.;(./*"));
				this.SavePref(StringDecoder.Decode("\u001634?\u000B/;63.#"));
				this.SavePref(StringDecoder.Decode("\u001058\u0015*.354)\u001C36?"));
				this.SavePref(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."));
				this.SavePref(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"));
				registryKey.Close();
			}

		}
		catch(Exception ex)
		{
			// Errors are logged rather than thrown, so OK still closes the dialog.
			PushbuttonPub.log.Err("", null, ex);
		}
	}

	private void SavePref(string name)
	{
		string value = prefs.GetString(name);

		// Null entries are skipped, and a failed write is ignored so the remaining keys are still
		// written.
		if(value != null)
			try
			{
				registryKey.SetValue(name, value);
			}
			catch(Exception)
			{}
	}

	private void buttonHelp_Click(object sender, EventArgs e)
	{
		Mirilix.SDK.Batch.BatchCommandManager.ShowHelp(420);
	}

}
