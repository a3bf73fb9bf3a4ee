/*
 * A modal window shows a product's title, version, serial number, description text and history,
 * and offers a Register button that is enabled only while the product is unregistered. ProductCode
 * must be set before the form loads, because OnFormLoad passes it to every PushbuttonPub and
 * regStein query. On load and on each Register click, the shared PushbuttonPub.log is attached to
 * regStein just for those calls and then detached with null. AppendProductText can add history
 * entries at any time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using Mirilix.SDK;

class AboutDialog : Form
{
  #region Attributes

  private System.Windows.Forms.Button buttonRegister;
  private System.Windows.Forms.Button buttonOk;
  private System.Windows.Forms.PictureBox pictureLogo;
  private System.Windows.Forms.TextBox textDescription;
  private System.Windows.Forms.Label labelVersion;
  private System.Windows.Forms.Label labelSerialNumber;
  private System.Windows.Forms.Label labelHistory;
  private System.Windows.Forms.Label labelTitle;
  private System.Windows.Forms.PictureBox pictureIcon;
  /// <summary>
  /// Stays 0 until the ProductCode setter runs; every version, serial and registration query in
  /// this form passes it.
  /// </summary>
  private int productCode;

  private System.ComponentModel.Container components = null;
  private int originalWidth = 0;
  private int originalHeight = 0;

  #endregion // Attributes

  #region Construction

  public AboutDialog()
  {
    InitializeComponent();

    // store original width and height
    originalWidth = Width;
    originalHeight = Height;
    productCode = 0;
  }

  #endregion // Construction

  // add version history entry
  public void AppendProductText ( String s )
  {
    // Empty strings add nothing. A null argument still passes this test, so it appends the
    // separator alone.
    if ( s != "")
    {
      // Each call adds a separator and then the entry after the existing text, so entries build up
      // in call order.
      labelHistory.Text += StringDecoder.Decode("vz") + s;
    }
  }

  #region Class Methods

  /// <summary>
  /// Write-only; set it before showing the form, or the load queries run with code 0.
  /// </summary>
  public Int32 ProductCode
  {
    set { productCode = value; }
  }
  #endregion // Class Methods

  #region Cleanup

  protected override void Dispose( bool disposing )
  {
    if ( disposing )
    {
      if (components != null)
      {
        components.Dispose();
      }
    }
    base.Dispose( disposing );
  }

  #endregion // Cleanup

  #region Windows Form Designer generated code

  private void InitializeComponent()
  {
    System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( AboutDialog ) );
    this.buttonRegister = new System.Windows.Forms.Button();
    this.buttonOk = new System.Windows.Forms.Button();
    this.pictureLogo = new System.Windows.Forms.PictureBox();
    this.textDescription = new System.Windows.Forms.TextBox();
    this.labelVersion = new System.Windows.Forms.Label();
    this.labelSerialNumber = new System.Windows.Forms.Label();
    this.labelHistory = new System.Windows.Forms.Label();
    this.labelTitle = new System.Windows.Forms.Label();
    this.pictureIcon = new System.Windows.Forms.PictureBox();
    this.SuspendLayout();
    // 
    // buttonRegister
    // 
    this.buttonRegister.BackColor = System.Drawing.SystemColors.Control;
    this.buttonRegister.Location = new System.Drawing.Point( 320, 416 );
    this.buttonRegister.Name = StringDecoder.Decode( "8/..54\u0008?=3).?(" );
    this.buttonRegister.Size = new System.Drawing.Size( 82, 28 );
    this.buttonRegister.TabIndex = 0;
    this.buttonRegister.Text = StringDecoder.Decode( "\u0008?=3).?(" );
    this.buttonRegister.Click += new System.EventHandler(this.OnRegisterClick);
    // 
    // buttonOk
    // 
    this.buttonOk.BackColor = System.Drawing.SystemColors.Control;
    this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
    this.buttonOk.Location = new System.Drawing.Point( 416, 416 );
    this.buttonOk.Name = StringDecoder.Decode( "8/..54\u0015\u0011" );
    this.buttonOk.Size = new System.Drawing.Size( 82, 28 );
    this.buttonOk.TabIndex = 1;
    this.buttonOk.Text = StringDecoder.Decode( "\u0015\u0011" );
    // 
    // pictureLogo
    // 
    this.pictureLogo.Anchor = ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
						    | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right );
    this.pictureLogo.Image = ( ( System.Drawing.Image )( resources.GetObject( "" ) ) );
    this.pictureLogo.Location = new System.Drawing.Point( 16, 392 );
    this.pictureLogo.Name = StringDecoder.Decode( "*39./(?\u00185\"\u00186/?8?;7" );
    this.pictureLogo.Size = new System.Drawing.Size( 200, 50 );
    this.pictureLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
    this.pictureLogo.TabIndex = 3;
    this.pictureLogo.TabStop = false;
    // 
    // textDescription
    // 
    this.textDescription.BackColor = System.Drawing.Color.White;
    this.textDescription.Font = new System.Drawing.Font( "Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
    this.textDescription.Location = new System.Drawing.Point( 16, 120 );
    this.textDescription.Multiline = true;
    this.textDescription.Name = StringDecoder.Decode( ".?\".\u001639?4)?" );
    this.textDescription.ReadOnly = true;
    this.textDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
    this.textDescription.Size = new System.Drawing.Size( 488, 224 );
    this.textDescription.TabIndex = 4;
    this.textDescription.Text = "";
    // 
    // labelVersion
    // 
    this.labelVersion.Font = new System.Drawing.Font( StringDecoder.Decode( "\u001B(3;6" ), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
    this.labelVersion.Location = new System.Drawing.Point( 24, 56 );
    this.labelVersion.Name = StringDecoder.Decode( "6;8?6\u000C?()354" );
    this.labelVersion.Size = new System.Drawing.Size( 472, 24 );
    this.labelVersion.TabIndex = 5;
    this.labelVersion.Text = "Version:";
    // 
    // labelSerialNumber
    // 
    this.labelSerialNumber.Location = new System.Drawing.Point( 24, 88 );
    this.labelSerialNumber.Name = StringDecoder.Decode( "6;8?6\t?(3;6\u0014/78?(" );
    this.labelSerialNumber.Size = new System.Drawing.Size( 472, 24 );
    this.labelSerialNumber.TabIndex = 6;
    this.labelSerialNumber.Text = "Serial number:";
    // 
    // labelHistory
    // 
    this.labelHistory.Font = new System.Drawing.Font( StringDecoder.Decode( "\u001B(3;6" ), 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
    this.labelHistory.Location = new System.Drawing.Point( 24, 360 );
    this.labelHistory.Name = StringDecoder.Decode( "6;8?6\u001957*,?(" );
    this.labelHistory.Size = new System.Drawing.Size( 480, 24 );
    this.labelHistory.TabIndex = 7;
    this.labelHistory.Text = "Version History:";
    // 
    // labelTitle
    // 
    this.labelTitle.Font = new System.Drawing.Font( StringDecoder.Decode( "\u001B(3;6" ), 16.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
    this.labelTitle.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
    this.labelTitle.Location = new System.Drawing.Point( 50, 15 );
    this.labelTitle.Name = "labelTitle";
    this.labelTitle.Size = new System.Drawing.Size( 446, 28 );
    this.labelTitle.TabIndex = 8;
    this.labelTitle.Text = "";
    // 
    // pictureIcon
    // 
    this.pictureIcon.Image = ( ( System.Drawing.Image )( resources.GetObject( "nd.Image" ) ) );
    this.pictureIcon.Location = new System.Drawing.Point( 24, 16 );
    this.pictureIcon.Name = StringDecoder.Decode( "*39./(?\u00185\"k" );
    this.pictureIcon.Size = new System.Drawing.Size( 26, 28 );
    this.pictureIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
    this.pictureIcon.TabIndex = 9;
    this.pictureIcon.TabStop = false;
    // 
    // AboutDialog
    // 
    this.AutoScaleBaseSize = new System.Drawing.Size( 7, 18 );
    this.BackColor = System.Drawing.Color.White;
    this.ClientSize = new System.Drawing.Size( 522, 462 );
    this.Controls.Add( this.pictureIcon );
    this.Controls.Add( this.labelTitle );
    this.Controls.Add( this.labelHistory );
    this.Controls.Add( this.labelSerialNumber );
    this.Controls.Add( this.labelVersion );
    this.Controls.Add( this.textDescription );
    this.Controls.Add( this.pictureLogo );
    this.Controls.Add( this.buttonOk );
    this.Controls.Add( this.buttonRegister );
    this.Font = new System.Drawing.Font( StringDecoder.Decode( "\u001B(3;6" ), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = StringDecoder.Decode( "\u001B85/.\u001C5(7" );
    this.ShowInTaskbar = false;
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    this.Text = "";
    this.Load += new System.EventHandler(this.OnFormLoad);
    this.ResumeLayout( false );

  }

  #endregion

  #region Control Event handlers

  // Called after form was created and before it is shown
  private void OnFormLoad ( Object pSender, System.EventArgs pArgs )
  {
    // Set the Plugin version number
    labelTitle.Text = "" + GetUtilitiesVersion();

    // The label shows a decoded prefix followed by PushbuttonPub's version number for productCode.
    labelVersion.Text = StringDecoder.Decode( "\u000C?()354z" ) + PushbuttonPub.GetVersionNumber( productCode );
    // Show serial number
    labelSerialNumber.Text = "" + PushbuttonPub.GetSerialNumber( productCode );
    // read the plugin description box from Resources
    System.Resources.ResourceManager resources = new System.Resources.ResourceManager( "DalvoLor.FormRegister",Assembly.GetExecutingAssembly());
    textDescription.Text = resources.GetString( "REGDESC_text" );

    // The log is attached only around IsRegistered and detached straight after, so regStein does
    // not keep it past this handler.
    PushbuttonPub.regStein.SetLog( PushbuttonPub.log );
    buttonRegister.Enabled = !PushbuttonPub.regStein.IsRegistered( productCode );
    PushbuttonPub.regStein.SetLog( null );
  }
  private String GetUtilitiesVersion()
  {
    // use utility object to read the assembly version number
    Mirilix.Brewery.Utilities u = new Mirilix.Brewery.Utilities();
    // OnFormLoad prefixes the result with "", so a null Version shows as an empty title.
    return u.Version;
  }

  // Open in-process dialog and update serial number
  private void OnRegisterClick ( Object pSender, System.EventArgs pArgs )
  {
    PushbuttonPub.regStein.SetLog( PushbuttonPub.log );
    // This form is the owner of the in-process dialog, which may register the product.
    // Registration state and serial number are therefore read again afterwards.
    PushbuttonPub.regStein.ShowInProcess( this, false , productCode );

    buttonRegister.Enabled = !PushbuttonPub.regStein.IsRegistered( productCode );
    PushbuttonPub.regStein.SetLog( null );
    // The serial number is read after registration, so the label shows any number assigned during
    // it.
    labelSerialNumber.Text = "" + PushbuttonPub.GetSerialNumber( productCode );
  }

  #endregion // Control Event handlers
}
