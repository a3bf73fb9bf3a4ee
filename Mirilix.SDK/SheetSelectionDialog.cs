/*
 * A modal dialog chooses either the whole document or a set of checked sheets. ShowSheetSelection
 * clears the list, stores the document and title, fills and preselects the list from the selection
 * string, then shows the form. The caller reads WholeDocumentSelected and CheckedSheets after it
 * returns. UpdateControls keeps the list and the Ignore button in step with the chosen radio
 * button and with whether a document was given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.SDK;
using Mirilix.SDK.Batch;


class SheetSelectionDialog : Form
{
	private System.Windows.Forms.RadioButton radioWholeDocument;
	private System.Windows.Forms.RadioButton radioSelectedSheets;
	private System.Windows.Forms.CheckedListBox checkedListSheets;
	private System.Windows.Forms.Button buttonOk;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonHelp;
	private System.Windows.Forms.Button buttonIgnore;
  /// <summary>
  /// Null means no document; then no sheet names are listed and Ignore can be enabled.
  /// </summary>
  private ANativeDoc nativeDoc;

  private System.ComponentModel.Container components = null;
	public SheetSelectionDialog()
	{
		InitializeComponent();
		nativeDoc = null;
	}

	protected override void Dispose( bool disposing )
	{
		if ( disposing && components != null )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		this.radioWholeDocument = new System.Windows.Forms.RadioButton();
		this.radioSelectedSheets = new System.Windows.Forms.RadioButton();
		this.checkedListSheets = new System.Windows.Forms.CheckedListBox();
		this.buttonOk = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonHelp = new System.Windows.Forms.Button();
		this.buttonIgnore = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// radioWholeDocument
		// 
		this.radioWholeDocument.Location = new System.Drawing.Point(24, 8);
		this.radioWholeDocument.Name = StringDecoder.Decode("(;>35\u0018/..54\n65.\u001B66");
		this.radioWholeDocument.Size = new System.Drawing.Size(232, 24);
		this.radioWholeDocument.TabIndex = 0;
		this.radioWholeDocument.Text = "";
		this.radioWholeDocument.Click += new System.EventHandler(this.OnRadioClick);
		// 
		// radioSelectedSheets
		// 
		this.radioSelectedSheets.Checked = true;
		this.radioSelectedSheets.Location = new System.Drawing.Point(24, 32);
		this.radioSelectedSheets.Name = StringDecoder.Decode("(;>35\u0018/..54\n65.\t?6?9.?>");
		this.radioSelectedSheets.Size = new System.Drawing.Size(232, 24);
		this.radioSelectedSheets.TabIndex = 1;
		this.radioSelectedSheets.TabStop = true;
		this.radioSelectedSheets.Text = "";
		this.radioSelectedSheets.Click += new System.EventHandler(this.OnRadioClick);
		// 
		// checkedListSheets
		// 
		this.checkedListSheets.CheckOnClick = true;
		this.checkedListSheets.Location = new System.Drawing.Point(24, 64);
		this.checkedListSheets.Name = StringDecoder.Decode("92?91?>\u00163).\u00185\"\u0016;#5/.)");
		this.checkedListSheets.Size = new System.Drawing.Size(248, 164);
		this.checkedListSheets.TabIndex = 2;
		// 
		// buttonOk
		// 
		this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOk.Location = new System.Drawing.Point(16, 296);
		this.buttonOk.Name = StringDecoder.Decode("8/..54\u00151");
		this.buttonOk.Size = new System.Drawing.Size(82, 28);
		this.buttonOk.TabIndex = 3;
		this.buttonOk.Text = StringDecoder.Decode("\u0015\u0011");
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Location = new System.Drawing.Point(104, 296);
		this.buttonCancel.Name = StringDecoder.Decode("8/..54\u0019;49?6");
		this.buttonCancel.Size = new System.Drawing.Size(82, 28);
		this.buttonCancel.TabIndex = 4;
		this.buttonCancel.Text = StringDecoder.Decode("\u0019;49?6");
		// 
		// buttonHelp
		// 
		this.buttonHelp.Location = new System.Drawing.Point(192, 296);
		this.buttonHelp.Name = StringDecoder.Decode("8/..54\u0012?6*");
		this.buttonHelp.Size = new System.Drawing.Size(82, 28);
		this.buttonHelp.TabIndex = 5;
		this.buttonHelp.Text = StringDecoder.Decode("|\u0012?6*");
		this.buttonHelp.Click += new System.EventHandler(this.OnHelpClick);
		// 
		// buttonIgnore
		// 
		this.buttonIgnore.DialogResult = System.Windows.Forms.DialogResult.Ignore;
		this.buttonIgnore.Location = new System.Drawing.Point(144, 244);
		this.buttonIgnore.Name = StringDecoder.Decode("8/..54\t25-\u001B66");
		this.buttonIgnore.Size = new System.Drawing.Size(128, 28);
		this.buttonIgnore.TabIndex = 6;
		this.buttonIgnore.Text = "";
		// 
		// SheetSelectionDialog
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
		this.ClientSize = new System.Drawing.Size(286, 330);
		this.Controls.Add(this.buttonIgnore);
		this.Controls.Add(this.buttonHelp);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.buttonOk);
		this.Controls.Add(this.checkedListSheets);
		this.Controls.Add(this.radioSelectedSheets);
		this.Controls.Add(this.radioWholeDocument);
		this.Font = new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = StringDecoder.Decode("\u0016;#5/.)\u001C5(7");
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "";
		this.ResumeLayout(false);

	}

	private void UpdateControls()
	{
		if ( radioWholeDocument.Checked )
		{
			checkedListSheets.Enabled = false;
      buttonIgnore.Enabled = false;
		}
		else
		{
			checkedListSheets.Enabled = true;
			// Ignore is enabled only in checked-sheets mode with no document.
			buttonIgnore.Enabled = ( nativeDoc == null );
		}
	}

	private void OnRadioClick( Object sender, System.EventArgs e )
	{
		UpdateControls();
	}

	private void FillSheetList ( String selection )
	{
		// ShowSheetSelection clears the list first, so these three fixed entries (blank, a decoded
		// name, blank) always lead it.
		if ( checkedListSheets.Items.Count == 0 )
		{
			checkedListSheets.Items.Add( "");
			checkedListSheets.Items.Add( StringDecoder.Decode("\u00175>?6"));
			checkedListSheets.Items.Add( "");
		}

		if ( nativeDoc != null )
		{
			for ( Int32 i = 0; i < nativeDoc.SheetCount; i++ )
			{
        String sheetName = nativeDoc.GetSheetName( i );
        // A sheet whose name equals the fixed middle entry is skipped, so that entry is never
        // listed twice.
        if ( sheetName != StringDecoder.Decode("\u00175>?6") )
          checkedListSheets.Items.Add( sheetName );
			}
		}

		// Only the decoded constant selects whole-document mode; any other value, including "",
		// selects checked-sheets mode.
		if ( selection == StringDecoder.Decode("\u001B66z\u0016;#5/.)") )
			radioWholeDocument.Checked =  true;
		else
			radioSelectedSheets.Checked =  true;

		// Every item whose text equals selection is checked. The length guard matters: with
		// selection "", items 0 and 2 (the blanks) would otherwise be checked.
		if ( selection.Length > 0 )
		{
			for ( Int32 i = 0; i < checkedListSheets.Items.Count; i++ )
			{
				if ( selection == (String)checkedListSheets.Items[i] )
					checkedListSheets.SetItemChecked( i, true );
			}
		}

		UpdateControls();
	}

  public DialogResult ShowSheetSelection ( IWin32Window owner, ANativeDoc doc, String title, String selection )
	{
		checkedListSheets.Items.Clear();
		nativeDoc = doc;
		Text = "" + title;
		FillSheetList( selection );

		// OK, Cancel and Ignore close the dialog with their DialogResult; Help has none, so it
		// keeps the dialog open.
		return base.ShowDialog( owner );
	}

	private void OnHelpClick( Object sender, System.EventArgs e )
	{
		BatchCommandManager.ShowHelp( 420 );
	}

  public Boolean WholeDocumentSelected
	{
		get { return radioWholeDocument.Checked; }
	}

  /// <summary>
  /// Returns the list box's own collection of checked items, which are strings; read it after the
  /// dialog closes.
  /// </summary>
  public CheckedListBox.CheckedItemCollection CheckedSheets
	{
		get { return checkedListSheets.CheckedItems; }
	}
}
