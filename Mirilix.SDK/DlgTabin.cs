/*
 * Two modal forms host plugin page controls (ATabin): TabsDialog puts each page on its own tab of
 * a TabControl, and SingleTabDialog shows one page in a plain panel. Callers must add pages with
 * AddTab or ShowTab before ShowDialog and remove them afterwards with ClearTabs or HideTab. Adding
 * a page subscribes its OnLoad to the form's Load event, and in the single dialog also its OK,
 * Cancel and Help handlers, so each add must be undone before the next showing. Both forms take
 * their help file from the plugin and build the help keyword from the shown page's HelpContextID,
 * so F1 and the Help button open that page's topic. Button captions come from the resource manager
 * when the lookup succeeds and otherwise keep the defaults set in InitializeComponent.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Mirilix.SDK;
#endregion

#region class TabsDialog
//-------------------------------------------------------------
//-------------------------------------------------------------
internal class TabsDialog: Form
{
	#region Windows Form Designer generated code
	private int regCode;
	APlugin aPlugin;
	/// <summary>
	/// Public so the owner can subscribe each page's OnOk, OnCancel and OnHelp to the buttons.
	/// </summary>
	public System.Windows.Forms.TabControl tabControl;
	public System.Windows.Forms.Button pdfButton;
	public System.Windows.Forms.Button okButton;
	public System.Windows.Forms.Button cancelButton;
	public System.Windows.Forms.Button helpButton;
	private System.Windows.Forms.HelpProvider helpProvider1;
	//---------------------------------------------------------
	private System.ComponentModel.Container components = null;
	//---------------------------------------------------------
	public TabsDialog(Mirilix.SDK.APlugin pPlugin, System.Resources.ResourceManager pResourceManager) : base()
	{
		aPlugin = pPlugin;
		InitializeComponent();
		// Must follow InitializeComponent, which creates helpProvider1.
		helpProvider1.HelpNamespace = aPlugin.GetHelpFile();
		// These lookups replace the default captions; if the resource manager is null or a lookup
		// throws, the empty catch leaves the remaining defaults in place.
		try
		{
			okButton.Text		= pResourceManager.GetString(StringDecoder.Decode("8/..54\u00151\u0017;34\u001C5(7"));
			cancelButton.Text	= pResourceManager.GetString(StringDecoder.Decode("8/..54\u0019;49?6\u0017;34\u001C5(7"));
			helpButton.Text		= pResourceManager.GetString(StringDecoder.Decode("8/..54\u0012?6*\u0017;34\u001C5(7"));
			pdfButton.Text		= pResourceManager.GetString(StringDecoder.Decode("8/..54\u0019(?;.?\n\u001E\u001C\u0017;34\u001C5(7"));
		}
		catch (Exception)
		{}
		//--------------------------------------------------------
	}
	//----------------------------------------------------------------------
	public void AddTab(ATabin Tabin, bool pInitPt, double x1, double y1, double x2, double y2)
	{

		// The fixed 720x480 size fits inside the 728x510 tab control.
		Tabin.Location = new System.Drawing.Point(0,0);
		Tabin.Width = 720;
		Tabin.Height = 480;
		TabPage pPage	= new TabPage();
		pPage.Text		= Tabin.Caption;			
		pPage.Controls.Add(Tabin);
		pPage.Width		= Tabin.Width;
		pPage.Height	= Tabin.Height;
		tabControl.TabPages.Add(pPage);
		// Added on every call and removed again in ClearTabs; without that removal, a page added
		// on a later showing would have OnLoad run once for each earlier showing.
		Load += new EventHandler(Tabin.OnLoad);

		// pInitPt is false on the first showing and true after a Retry, when x1..y2 hold the point
		// or rectangle picked in the document.
		Tabin.OnLoadOperations(pInitPt, x1, y1, x2, y2);
		// A page that asks for point selection becomes the selected tab, and with several such
		// pages the last one added wins. The direct handler call refreshes the help keyword for
		// that tab.
		if (Tabin.PointSelection != TabinPointSelectEnum.pbNone)
		{
			tabControl.SelectedTab = pPage;
			TabControl_SelectedIndexChanged(null, null);
		}
	}
	//----------------------------------------------------------------------
	public void ClearTabs()
	{
		// Only each page's first control is removed here, and the TabPage collection is changed
		// only after the loop, so enumerating it is allowed.
		foreach(TabPage tabPage in tabControl.TabPages)
		{
			// The same page controls are added again on the next showing, so they are detached
			// with Dock cleared.
			tabPage.Controls[0].Dock = DockStyle.None;
			// A new delegate with the same target and method equals the one added in AddTab, so
			// this removes that subscription.
			Load -= new EventHandler(((ATabin)tabPage.Controls[0]).OnLoad);
			tabPage.Controls.RemoveAt(0);
		}
		tabControl.TabPages.Clear();

	}
	//----------------------------------------------------------------------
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
	//----------------------------------------------------------------------
	private void InitializeComponent()
	{
		tabControl = new System.Windows.Forms.TabControl();
		tabControl.ItemSize = new Size(0, 22);
		pdfButton = new System.Windows.Forms.Button();
		okButton = new System.Windows.Forms.Button();
		cancelButton = new System.Windows.Forms.Button();
		helpButton = new System.Windows.Forms.Button();
		helpProvider1 = new System.Windows.Forms.HelpProvider();
		base.SuspendLayout();
		//
		// tabControl
		//
		tabControl.Location = new System.Drawing.Point(10, 10);
		tabControl.Name						= "TabControl";
		tabControl.SelectedIndex			= 0;
		this.helpProvider1.SetShowHelp(tabControl, false);
		tabControl.Size						= new System.Drawing.Size(728, 510);
		tabControl.TabIndex					= 0;
		tabControl.SelectedIndexChanged     += new EventHandler(this.TabControl_SelectedIndexChanged);
		//
		// pdfButton
		//
		pdfButton.DialogResult				= System.Windows.Forms.DialogResult.Yes;
		pdfButton.ImeMode					= System.Windows.Forms.ImeMode.NoControl;
		pdfButton.Location					= new System.Drawing.Point(10, 532);
		pdfButton.Name						= StringDecoder.Decode("8/..54\u0019(?;.?\n\u001E\u001C");
		this.helpProvider1.SetShowHelp(pdfButton, false);
		pdfButton.Size						= new System.Drawing.Size(110, 28);
		pdfButton.TabIndex					= 1; 
		pdfButton.Text						= StringDecoder.Decode("\u0019(?;.?z\u001C36?");
		pdfButton.Click						+= new System.EventHandler(this.btnPrint_Click);
		//
		// okButton
		//
		okButton.DialogResult 				= System.Windows.Forms.DialogResult.OK;
		okButton.ImeMode					= System.Windows.Forms.ImeMode.NoControl;
		okButton.Location					= new System.Drawing.Point(456, 532);
		okButton.Name						= StringDecoder.Decode("8/..54\u0015\u0011");
		this.helpProvider1.SetShowHelp(okButton, false);
		okButton.Size						= new System.Drawing.Size(82, 28);
		okButton.TabIndex					= 2; 
		okButton.Text						= StringDecoder.Decode("\u0015\u0011");
		//
		// cancelButton
		//
		cancelButton.DialogResult 			= System.Windows.Forms.DialogResult.Cancel;
		cancelButton.ImeMode				= System.Windows.Forms.ImeMode.NoControl;
		cancelButton.Location				= new System.Drawing.Point(556, 532);
		cancelButton.Name					= StringDecoder.Decode("8/..54\u0019;49?6");
		this.helpProvider1.SetShowHelp(cancelButton, false);
		cancelButton.Size					= new System.Drawing.Size(82, 28);
		cancelButton.TabIndex				= 3; 
		cancelButton.Text					= StringDecoder.Decode("\u0019;49?6");
		//
		// helpButton
		//
		this.helpProvider1.SetHelpKeyword(helpButton, "");
		this.helpProvider1.SetHelpNavigator(helpButton, HelpNavigator.Topic);
		helpButton.ImeMode					= System.Windows.Forms.ImeMode.NoControl;
		helpButton.Location					= new System.Drawing.Point(656, 532);
		helpButton.Name						= StringDecoder.Decode("8/..54\u0012?6*");
		this.helpProvider1.SetShowHelp(helpButton, true);
		helpButton.Size						= new System.Drawing.Size(82, 28);
		helpButton.TabIndex					= 4; 
		helpButton.Text						= StringDecoder.Decode("\u0012?6*");
		helpButton.Click                    += new System.EventHandler(this.btnHelp_Click);
		//
		// TabsDialog
		//
		AutoScaleBaseSize					= new System.Drawing.Size(7, 18);
		ClientSize							= new System.Drawing.Size(748, 574);
		Controls.Add(helpButton);
		Controls.Add(cancelButton);
		Controls.Add(okButton);
		Controls.Add(pdfButton);
		Controls.Add(tabControl);
		Font								= new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9f);
		FormBorderStyle						= System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.helpProvider1.SetHelpKeyword(this, "");
		this.helpProvider1.SetHelpNavigator(this, HelpNavigator.Topic);
		MaximizeBox							= false;
		MinimizeBox							= false;
		Name								= "DlgTabin";
		this.helpProvider1.SetShowHelp(this, true);
		ShowInTaskbar						= false;
		StartPosition						= System.Windows.Forms.FormStartPosition.CenterScreen;
		Text								= "Mirilix - Automation - PushbuttonPub...";
		Load	                            += new EventHandler(this.Dlg_1stLoad);
		base.ResumeLayout(false);
	}
	//----------------------------------------------------------------------
	private void btnPrint_Click(object sender,System.EventArgs e)
	{
		// Runs the OK button's Click handlers so each page's OnOk commits its settings, then
		// replaces the OK result from that button with Yes, which the caller treats as a request
		// to convert to PDF.
		okButton.PerformClick();
		DialogResult = DialogResult.Yes;
	}
	//----------------------------------------------------------------------
	private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
	{
		TabControl_SelectedIndexChanged();
	}
	//----------------------------------------------------------------------
	private void TabControl_SelectedIndexChanged()
	{
		string helpContextID = "";
		try
		{
			// No tab, or a tab whose page control is already gone, leaves the keyword unchanged.
			if (tabControl.SelectedTab == null || tabControl.SelectedTab.Controls.Count == 0)
				return;
			// Relies on AddTab having placed an ATabin as the first control of each tab page.
			ATabin aTabin = (ATabin)tabControl.SelectedTab.Controls[0];
			// The keyword wraps the page's HelpContextID in a fixed prefix and suffix.
			helpContextID = StringDecoder.Decode("2.76\u00062)") + aTabin.HelpContextID + StringDecoder.Decode("t2.7");
			// Set on both the form, for F1, and the Help button, so either opens the same topic.
			this.helpProvider1.SetHelpKeyword(this, helpContextID);
			this.helpProvider1.SetHelpKeyword(helpButton, helpContextID);
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.ToString());
		}
	}
	//----------------------------------------------------------------------
	private void Dlg_1stLoad(object sender, EventArgs e)
	{
		// Dlg_1stLoad is subscribed in InitializeComponent before any page's OnLoad, so the
		// keyword for the initially selected tab is set first when the form loads.
		TabControl_SelectedIndexChanged();
	}
	//----------------------------------------------------------------------
	private void btnHelp_Click(object sender, System.EventArgs e)
	{
		try
		{
			// Opens the help file at the keyword last set for the form; any exception is
			// swallowed.
			Help.ShowHelp(this, this.helpProvider1.HelpNamespace, this.helpProvider1.GetHelpKeyword(this));
		}
		catch (Exception)
		{			}
	}
	//----------------------------------------------------------------------

	#endregion Windows Form Designer generated code
	#region Range Setting Property
	//-------------------------------------------------------------
	public void SetRegCode(int pRegCode)
	{
		regCode = pRegCode;
	}
	#endregion
}
#endregion
#region class SingleTabDialog
//-------------------------------------------------------------
//-------------------------------------------------------------
internal class SingleTabDialog : Form
{
	private APlugin theAPlugin;
	private int regCode;
	public System.Windows.Forms.Panel tabPanel;
	public System.Windows.Forms.Button okButton;
	public System.Windows.Forms.Button cancelButton;
	public System.Windows.Forms.Button helpButton;
	private System.Windows.Forms.HelpProvider helpProvider1;
	private System.ComponentModel.Container components = null;
	//------------------------------------------------------------------
	public SingleTabDialog(Mirilix.SDK.APlugin pPlugin, System.Resources.ResourceManager pResourceManager)
		: base()
	{
		theAPlugin = pPlugin;
		InitializeComponent();
		helpProvider1.HelpNamespace = theAPlugin.GetHelpFile();

		// This dialog has no PDF button, so only three captions are looked up.
		try
		{
			okButton.Text = pResourceManager.GetString(StringDecoder.Decode("8/..54\u00151\u0017;34\u001C5(7"));
			cancelButton.Text = pResourceManager.GetString(StringDecoder.Decode("8/..54\u0019;49?6\u0017;34\u001C5(7"));
			helpButton.Text = pResourceManager.GetString(StringDecoder.Decode("8/..54\u0012?6*\u0017;34\u001C5(7"));
		}
		catch (Exception)
		{ }
		//--------------------------------------------------------
	}
	//----------------------------------------------------------------------
	public void ShowTab(ATabin Tabin, bool pInitPt, double x1, double y1, double x2, double y2)
	{
		// Sized to fit the 722x482 panel.
		Tabin.Location = new System.Drawing.Point(0, 0);
		Tabin.Width = 720;
		Tabin.Height = 480;
		tabPanel.Controls.Add(Tabin);
		try
		{
			// The keyword is fixed for the shown page, since this dialog has no tab selection to
			// follow.
			string helpContextID = StringDecoder.Decode("2.76\u00062)") + Tabin.HelpContextID + StringDecoder.Decode("t2.7");
			this.helpProvider1.SetHelpKeyword(this, helpContextID);
			this.helpProvider1.SetHelpKeyword(helpButton, helpContextID);
		}
		catch (Exception)
		{ }
		// HideTab removes these subscriptions. Each ShowTab must be paired with HideTab after the
		// dialog closes, or a later showing would call the page's handlers more than once.
		okButton.Click += new EventHandler(Tabin.OnOk);
		cancelButton.Click += new EventHandler(Tabin.OnCancel);
		helpButton.Click += new EventHandler(Tabin.OnHelp);
		Load += new EventHandler(Tabin.OnLoad);
		Tabin.OnLoadOperations(pInitPt, x1, y1, x2, y2);
		Tabin.Visible = true;
	}
	//----------------------------------------------------------------------
	public void HideTab(ATabin Tabin)
	{
		// New delegates equal to those added in ShowTab, so each line removes one matching
		// handler.
		okButton.Click -= new EventHandler(Tabin.OnOk);
		cancelButton.Click -= new EventHandler(Tabin.OnCancel);
		helpButton.Click -= new EventHandler(Tabin.OnHelp);
		Load -= new EventHandler(Tabin.OnLoad);
		// The page control is reused on the next ShowTab, so it is detached with Dock cleared.
		Tabin.Dock = DockStyle.None;
		tabPanel.Controls.Remove(Tabin);
	}
	//----------------------------------------------------------------------
	#region Windows Form Designer generated code
	//----------------------------------------------------------------------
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
	//----------------------------------------------------------------------
	#endregion Windows Form Designer generated code
	#region Range Setting Property
	//-------------------------------------------------------------
	public void SetRegCode(int pRegCode)
	{
		regCode = pRegCode;
	}
	//----------------------------------------------------------------------
	#endregion
	#region Override Methods
	//------------------------------------------------------------------
	private void InitializeComponent()
	{
		tabPanel = new System.Windows.Forms.Panel();
		okButton = new System.Windows.Forms.Button();
		cancelButton = new System.Windows.Forms.Button();
		helpButton = new System.Windows.Forms.Button();
		helpProvider1 = new System.Windows.Forms.HelpProvider();
		base.SuspendLayout();
		//
		// tabPanel
		//
		tabPanel.BackColor = System.Drawing.SystemColors.Control;
		tabPanel.Location = new System.Drawing.Point(0, 0);
		tabPanel.Name = StringDecoder.Decode("*;4?6\u000E;8");
		tabPanel.Size = new System.Drawing.Size(722, 482);
		tabPanel.TabIndex = 0;
		//
		// okButton
		//
		okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		okButton.Location = new System.Drawing.Point(440, 490);
		okButton.Name = StringDecoder.Decode("8/..54\u00151");
		okButton.Size = new System.Drawing.Size(82, 28);
		okButton.TabIndex = 1;
		okButton.Text = StringDecoder.Decode("\u00151");
		//
		// cancelButton
		//
		cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		cancelButton.Location = new System.Drawing.Point(536, 490);
		cancelButton.Name = StringDecoder.Decode("8/..54\u0019;49?6");
		cancelButton.Size = new System.Drawing.Size(82, 28);
		cancelButton.TabIndex = 2;
		cancelButton.Text = StringDecoder.Decode("\u0019;49?6");
		//
		// helpButton
		//
		helpButton.Location = new System.Drawing.Point(632, 490);
		helpButton.Name = StringDecoder.Decode("8/..54\u0012?6*");
		helpButton.Size = new System.Drawing.Size(82, 28);
		helpButton.TabIndex = 3;
		helpButton.Text = StringDecoder.Decode("\u0012?6*");
		helpButton.Click += new System.EventHandler(this.btnHelp_Click);
		//
		// SingleTabDialog
		//
		AutoScaleBaseSize = new System.Drawing.Size(7, 18);
		ClientSize = new System.Drawing.Size(720, 530);
		Controls.Add(helpButton);
		Controls.Add(cancelButton);
		Controls.Add(okButton);
		Controls.Add(tabPanel);
		Font = new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.helpProvider1.SetHelpKeyword(this, "");
		this.helpProvider1.SetHelpNavigator(this, HelpNavigator.Topic);
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "DlgOneTabin";
		this.helpProvider1.SetShowHelp(this, true);
		ShowInTaskbar = false;
		StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "DlgOneTabin";
		base.ResumeLayout(false);
	}

	//----------------------------------------------------------------------
	#region Help Event
	private void btnHelp_Click(object sender, System.EventArgs e)
	{
		//----------------------------------------------------------
		try
		{
			// Opens the help file at the keyword set by ShowTab; failures are swallowed.
			Help.ShowHelp(this,helpProvider1.HelpNamespace,helpProvider1.GetHelpKeyword(this));
		}
		catch (Exception)
		{			}
	}
	#endregion
	//----------------------------------------------------------------------
	#endregion
}
//-------------------------------------------------------------
#endregion
