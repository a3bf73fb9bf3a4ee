/*
 * A modal chooser: the constructor titles the dialog by selection type, fills the list from the
 * given items, preselects the first and enables OK only when there is something to pick. After
 * ShowDialog the caller reads SelectedText or SelectedObject; OK or a double-click on an item
 * close with DialogResult.OK, Cancel with DialogResult.Cancel.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// Lets the user pick one item of a list: a paper size (Media items) or a plot style (strings)
	/// that the drawing asks for but the printer does not have.
	/// </summary>
	public class SelectionForm : Form
	{
		private System.Windows.Forms.Label labelPrompt;
		private System.Windows.Forms.ListBox listItems;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;

		public SelectionForm(ArrayList pItems, SelectionTypeEnu pType)
		{
			InitializeComponent();
			// Any type other than pbPlotStyle gets the paper size wording.
			if(pType == SelectionTypeEnu.pbPlotStyle)
			{
				Text = "Select Plot Style";
				labelPrompt.Text = "The plot style table of the layout is not available. Choose one:";
			}
			else
			{
				Text = "Select Paper Size";
				labelPrompt.Text = "The paper size of the layout is not available. Choose one:";
			}
			if(pItems != null)
				listItems.Items.AddRange(pItems.ToArray());
			// Preselecting index 0 lets OK return an item without a click.
			if(listItems.Items.Count > 0)
				listItems.SelectedIndex = 0;
			buttonOk.Enabled = listItems.Items.Count > 0;
		}

		/// <summary>
		/// The picked item's text.
		/// </summary>
		public string SelectedText
		{
			// Returns an empty string instead of null when nothing is selected.
			get { return listItems.SelectedItem == null ? "" : listItems.SelectedItem.ToString(); }
		}

		/// <summary>
		/// The picked item itself.
		/// </summary>
		public object SelectedObject
		{
			get { return listItems.SelectedItem; }
		}

		private void InitializeComponent()
		{
			this.labelPrompt = new System.Windows.Forms.Label();
			this.listItems = new System.Windows.Forms.ListBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPrompt
			// 
			this.labelPrompt.Location = new System.Drawing.Point(12, 12);
			this.labelPrompt.Name = "labelPrompt";
			this.labelPrompt.Size = new System.Drawing.Size(360, 36);
			// 
			// listItems
			// 
			this.listItems.Location = new System.Drawing.Point(12, 52);
			this.listItems.Name = "listItems";
			this.listItems.Size = new System.Drawing.Size(360, 220);
			this.listItems.TabIndex = 0;
			this.listItems.DoubleClick += new System.EventHandler(this.listItems_DoubleClick);
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(202, 284);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(82, 28);
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(290, 284);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// SelectionForm
			// 
			this.AcceptButton = this.buttonOk;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 324);
			this.Controls.Add(this.labelPrompt);
			this.Controls.Add(this.listItems);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		private void listItems_DoubleClick(object sender, System.EventArgs e)
		{
			// Without a selected item, a double-click leaves the dialog open.
			if(listItems.SelectedItem != null)
				DialogResult = DialogResult.OK;
		}
	}
}
