/*
 * Edits a DigSig object that the caller passes in, in a modal dialog. The constructor copies the
 * object's title, description, four coordinates and layout into the controls, then normalises the
 * coordinate boxes. Each coordinate box is normalised again on Enter or when focus leaves it,
 * using the shared units instance. OK checks that no field is empty, then writes the controls back
 * into the same DigSig instance and closes with DialogResult.OK. Get Rect writes the values back
 * without that check and closes with Retry, because of the button's DialogResult.
 */
using System;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Mirilix.SDK;

namespace Mirilix.Tab {
	public class DigSigForm : Form {
		
		private GroupBox groupBoxStep1;
		private GroupBox groupBoxStep2;
		private Label labelTitle;
		private Label labelDescription;
		private Label labelSignatureRectangle;
		private Label labelX1;
		private Label labelY1;
		private Label labelX2;
		private Label labelY2;
		private TextBox textBoxDescription;
		private TextBox textBoxTitle;
		private Button buttonGetRect;
		private TextBox textBoxY2;
		private TextBox textBoxX2;
		private TextBox textBoxY1;
		private TextBox textBoxX1;
		private ComboBox comboBoxLayout;
		private Label labelLayout;
		private Button buttonHelp;
		private Button buttonCancel;
		private Button buttonOK;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The caller's own instance, not a copy. WriteDigSig changes it in place, so the caller
		/// sees the edits through its reference or through DigitalSignature.
		/// </summary>
		private DigSig digSig;
		/// <summary>
		/// Does the unit formatting for every coordinate box, in the constructor, on Leave and on
		/// Enter.
		/// </summary>
		private Mirilix.SDK.Units units;
		private ResourceManager resourceManager;

		/// <summary>
		/// InitializeComponent must run first because every later step writes to controls it
		/// creates. units is stored before the textBox_Leave calls, which depend on it.
		/// </summary>
		public DigSigForm(DigSig pDigSig, ArrayList pLayouts, Mirilix.SDK.Units pUnits, ResourceManager pResourceManager)
		{
			
			InitializeComponent();
			
			units = pUnits;

			// Every element of pLayouts is cast to string, so a non-string element throws here.
			foreach (string layout in pLayouts)
			{
				comboBoxLayout.Items.Add(layout);
			}
			
			digSig = pDigSig;
			resourceManager = pResourceManager;
			textBoxTitle.Text = digSig.Name;
			textBoxDescription.Text = digSig.Description;
			// The numbers are written with the current culture and then re-parsed by double.Parse
			// in textBox_Leave, which uses the same culture.
			textBoxX1.Text = digSig.X1.ToString();
			textBoxY1.Text = digSig.Y1.ToString();
			textBoxX2.Text = digSig.X2.ToString();
			textBoxY2.Text = digSig.Y2.ToString();
			// comboBoxLayout is a DropDownList, so this selects an item only when digSig.Layout
			// matches one of the loaded layouts.
			comboBoxLayout.Text = digSig.Layout;

			// Normalises all four coordinate boxes through the same path as leaving a box, so the
			// dialog opens with formatted values.
			textBox_Leave(textBoxX1);
			textBox_Leave(textBoxY1);
			textBox_Leave(textBoxX2);
			textBox_Leave(textBoxY2);

			// Captions are loaded last and replace the designer defaults. If a lookup throws, the
			// error is logged and the remaining captions keep their defaults.
			LoadResourceStrings();
		}

		/// <summary>
		/// This is public, so captions can be reloaded later. ResourceManager.GetString returns
		/// null for a missing key, which leaves that control with empty text.
		/// </summary>
		public void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.DigSigForm.LoadResourceSettings()", "Loading...");
			try
			{
				this.groupBoxStep1.Text = resourceManager.GetString("groupBoxStep1DigSig");
				this.groupBoxStep2.Text = resourceManager.GetString("groupBoxStep2DigSig");
				this.labelTitle.Text = resourceManager.GetString("labelTitleDigSig");
				this.labelDescription.Text = resourceManager.GetString("labelDescriptionDigSig");
				this.labelSignatureRectangle.Text = resourceManager.GetString("labelSignatureRectangle");
				this.labelX1.Text = resourceManager.GetString("labelX1DigSig");
				this.labelY1.Text = resourceManager.GetString("labelY1DigSig");
				this.labelX2.Text = resourceManager.GetString("labelX2DigSig");
				this.labelY2.Text = resourceManager.GetString("labelY2DigSig");
				this.buttonGetRect.Text = resourceManager.GetString("buttonGetRectDigSig");
				this.labelLayout.Text = resourceManager.GetString("labelLayoutDigSig");
				this.buttonHelp.Text = resourceManager.GetString("buttonHelpDigSig");
				this.buttonCancel.Text = resourceManager.GetString("buttonCancelDigSig");
				this.buttonOK.Text = resourceManager.GetString("buttonOKDigSig");
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.DigSigForm.LoadResourceStrings()", "Loading Resource Strings Failed", e);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Child components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxStep1 = new GroupBox();
			this.textBoxDescription = new TextBox();
			this.textBoxTitle = new TextBox();
			this.labelDescription = new Label();
			this.labelTitle = new Label();
			this.groupBoxStep2 = new GroupBox();
			this.buttonGetRect = new Button();
			this.textBoxY2 = new TextBox();
			this.textBoxX2 = new TextBox();
			this.textBoxY1 = new TextBox();
			this.textBoxX1 = new TextBox();
			this.comboBoxLayout = new ComboBox();
			this.labelLayout = new Label();
			this.labelY2 = new Label();
			this.labelX2 = new Label();
			this.labelY1 = new Label();
			this.labelX1 = new Label();
			this.labelSignatureRectangle = new Label();
			this.buttonHelp = new Button();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.groupBoxStep1.SuspendLayout();
			this.groupBoxStep2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.Add(this.textBoxDescription);
			this.groupBoxStep1.Controls.Add(this.textBoxTitle);
			this.groupBoxStep1.Controls.Add(this.labelDescription);
			this.groupBoxStep1.Controls.Add(this.labelTitle);
			this.groupBoxStep1.Location = new Point(16, 16);
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.Size = new Size(600, 152);
			this.groupBoxStep1.TabIndex = 0;
			this.groupBoxStep1.TabStop = false;
			this.groupBoxStep1.Text = "Step 1: Select Signature Role";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Location = new Point(152, 96);
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new Size(408, 25);
			this.textBoxDescription.TabIndex = 3;
			this.textBoxDescription.Text = "";
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new Point(152, 40);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new Size(408, 25);
			this.textBoxTitle.TabIndex = 2;
			this.textBoxTitle.Text = "";
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new Point(48, 97);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new Size(104, 25);
			this.labelDescription.TabIndex = 1;
			this.labelDescription.Text = "Description:";
			this.labelDescription.TextAlign = ContentAlignment.MiddleRight;
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new Point(56, 41);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new Size(96, 25);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Title: ";
			this.labelTitle.TextAlign = ContentAlignment.MiddleRight;
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.Add(this.buttonGetRect);
			this.groupBoxStep2.Controls.Add(this.textBoxY2);
			this.groupBoxStep2.Controls.Add(this.textBoxX2);
			this.groupBoxStep2.Controls.Add(this.textBoxY1);
			this.groupBoxStep2.Controls.Add(this.textBoxX1);
			this.groupBoxStep2.Controls.Add(this.comboBoxLayout);
			this.groupBoxStep2.Controls.Add(this.labelLayout);
			this.groupBoxStep2.Controls.Add(this.labelY2);
			this.groupBoxStep2.Controls.Add(this.labelX2);
			this.groupBoxStep2.Controls.Add(this.labelY1);
			this.groupBoxStep2.Controls.Add(this.labelX1);
			this.groupBoxStep2.Controls.Add(this.labelSignatureRectangle);
			this.groupBoxStep2.Location = new Point(16, 184);
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.Size = new Size(600, 256);
			this.groupBoxStep2.TabIndex = 1;
			this.groupBoxStep2.TabStop = false;
			this.groupBoxStep2.Text = "Step 2: Select Signature Location";
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = DialogResult.Retry;
			this.buttonGetRect.Location = new Point(384, 112);
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Size = new Size(104, 28);
			this.buttonGetRect.TabIndex = 11;
			this.buttonGetRect.Text = "Get Rect >";
			this.buttonGetRect.Click += new EventHandler(buttonGetRect_Click);
			// 
			// textBoxY2
			// 
			this.textBoxY2.Location = new Point(288, 136);
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Size = new Size(72, 25);
			this.textBoxY2.TabIndex = 10;
			this.textBoxY2.Text = "";
			this.textBoxY2.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			this.textBoxY2.Leave += new EventHandler(textBox_Leave);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Location = new Point(288, 96);
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Size = new Size(72, 25);
			this.textBoxX2.TabIndex = 9;
			this.textBoxX2.Text = "";
			this.textBoxX2.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			this.textBoxX2.Leave += new EventHandler(textBox_Leave);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Location = new Point(152, 136);
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Size = new Size(64, 25);
			this.textBoxY1.TabIndex = 8;
			this.textBoxY1.Text = "";
			this.textBoxY1.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			this.textBoxY1.Leave += new EventHandler(textBox_Leave);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Location = new Point(152, 96);
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Size = new Size(64, 25);
			this.textBoxX1.TabIndex = 7;
			this.textBoxX1.Text = "";
			this.textBoxX1.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			this.textBoxX1.Leave += new EventHandler(textBox_Leave);
			// 
			// comboBoxLayout
			// 
			this.comboBoxLayout.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLayout.Location = new Point(152, 184);
			this.comboBoxLayout.Name = "comboBoxLayout";
			this.comboBoxLayout.Size = new Size(328, 25);
			this.comboBoxLayout.TabIndex = 6;
			// 
			// labelLayout
			// 
			this.labelLayout.Location = new Point(56, 184);
			this.labelLayout.Name = "labelLayout";
			this.labelLayout.Size = new Size(96, 25);
			this.labelLayout.TabIndex = 5;
			this.labelLayout.Text = "Layout Tab:";
			this.labelLayout.TextAlign = ContentAlignment.MiddleRight;
			// 
			// labelY2
			// 
			this.labelY2.Location = new Point(256, 137);
			this.labelY2.Name = "labelY2";
			this.labelY2.Size = new Size(32, 25);
			this.labelY2.TabIndex = 4;
			this.labelY2.Text = "Y2:";
			this.labelY2.TextAlign = ContentAlignment.MiddleRight;
			// 
			// labelX2
			// 
			this.labelX2.Location = new Point(256, 97);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new Size(32, 25);
			this.labelX2.TabIndex = 3;
			this.labelX2.Text = "X2:";
			this.labelX2.TextAlign = ContentAlignment.MiddleRight;
			// 
			// labelY1
			// 
			this.labelY1.Location = new Point(120, 136);
			this.labelY1.Name = "labelY1";
			this.labelY1.Size = new Size(32, 25);
			this.labelY1.TabIndex = 2;
			this.labelY1.Text = "Y1:";
			this.labelY1.TextAlign = ContentAlignment.MiddleRight;
			// 
			// labelX1
			// 
			this.labelX1.Location = new Point(120, 96);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new Size(32, 25);
			this.labelX1.TabIndex = 1;
			this.labelX1.Text = "X1:";
			this.labelX1.TextAlign = ContentAlignment.MiddleRight;
			// 
			// labelSignatureRectangle
			// 
			this.labelSignatureRectangle.Location = new Point(112, 48);
			this.labelSignatureRectangle.Name = "labelSignatureRectangle";
			this.labelSignatureRectangle.Size = new Size(344, 25);
			this.labelSignatureRectangle.TabIndex = 0;
			this.labelSignatureRectangle.Text = "Signature Rectangle:";
			this.labelSignatureRectangle.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new Point(536, 456);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new Size(82, 28);
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new EventHandler(buttonHelp_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(440, 456);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(82, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new Point(344, 456);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(82, 28);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(buttonOK_Click);
			// 
			// DigSigForm
			// 
			this.AutoScaleBaseSize = new Size(7, 18);
			this.ClientSize = new Size(634, 498);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBoxStep2);
			this.Controls.Add(this.groupBoxStep1);
			this.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "DigSigForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Digital Signature Field";
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Title and description are trimmed, but coordinates are only checked for empty text,
			// because leaving an edited box always puts a number in it.
			if (textBoxDescription.Text.Trim() == "" ||
				textBoxTitle.Text.Trim() == "" ||
				textBoxX1.Text == "" ||
				textBoxY1.Text == "" ||
				textBoxX2.Text == "" ||
				textBoxY2.Text == "")

			{
				// The OK button carries no DialogResult, because Mono closes a modal form as soon as
				// one is set; only valid input sets OK below, so the form stays open here.
				this.DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, "MSG_ERR_DIGSIG_INPUTS");
				return;
			}

			// The values are copied into digSig only after the checks pass. A failed check leaves
			// the object untouched.
			WriteDigSig();
			// Setting DialogResult on a modal form closes it. This is the only path that returns
			// OK.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The button's DialogResult is Retry, so the dialog closes with Retry once this handler
		/// returns. The values are written back first, so the caller can read them from digSig.
		/// </summary>
		private void buttonGetRect_Click(object sender, System.EventArgs e)
		{
			WriteDigSig();
		}

		/// <summary>
		/// Writes the form back into digSig. double.Parse throws on text that is not a number, so
		/// the coordinate boxes must already be normalised.
		/// </summary>
		private void WriteDigSig()
		{
			digSig.Name = textBoxTitle.Text;
			digSig.Description = textBoxDescription.Text;
			digSig.X1 = double.Parse(textBoxX1.Text);
			digSig.Y1 = double.Parse(textBoxY1.Text);
			digSig.X2 = double.Parse(textBoxX2.Text);
			digSig.Y2 = double.Parse(textBoxY2.Text);
			// With a DropDownList that has no selection, Text is empty, so Layout becomes "".
			digSig.Layout = comboBoxLayout.Text;
		}

		/// <summary>
		/// Returns the same instance passed to the constructor, with any values written by OK or
		/// Get Rect.
		/// </summary>
		public DigSig DigitalSignature
		{
			get
			{
				return digSig;
			}
		}

		/// <summary>
		/// Only Enter is handled. Every other key reaches the box unfiltered, so the box can hold
		/// non-numeric text until Leave normalises it.
		/// </summary>
		private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			TextBox txt = (TextBox)sender;
			// Enter (13) is swallowed and formats the box in place, without waiting for focus to
			// leave.
			if (e.KeyChar == 13)
			{
				e.Handled = true;
				// FormatTextBox takes the box by ref, but only the local copy txt could be
				// reassigned. The control itself is still changed in place.
				units.FormatTextBox(ref txt);
			}
		}

		/// <summary>
		/// This is the event-handler form. The constructor calls the overload directly because it
		/// has no sender or EventArgs to pass.
		/// </summary>
		private void textBox_Leave(object sender, System.EventArgs e)
		{
			textBox_Leave((TextBox)sender);
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, 49);
		}

		/// <summary>
		/// Parses the box back to a number and writes it out again, then formats it in units. Text
		/// that does not parse becomes "0", so an edited coordinate box is never left empty.
		/// </summary>
		private void textBox_Leave(TextBox textBox)
		{
			try
			{
				// For example, "12.50" parses to 12.5 and is rewritten as "12.5", while "abc"
				// throws and falls through to "0".
				double value = double.Parse(textBox.Text);
				textBox.Text = value.ToString();
			}
			catch (Exception)
			{
				textBox.Text = "0";
			}
			// Runs after both the parsed and the fallback branch, so even "0" gets the unit
			// formatting.
			units.FormatTextBox(ref textBox);
		}
	}
}
