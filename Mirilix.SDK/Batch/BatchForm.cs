/*
 * Lets the user list drawings, sheets, page setups and output PDFs, then turns that list into a
 * batch queue and runs it. Each row's Tag holds its ExportRequest. OnRun groups rows by output,
 * queuing one SaveAs_Begin/SaveAs_End bracket per output whose plots carry that bracket's ID. Each
 * drawing is opened once, and optionally audited, before its first plot. Drawings that were not
 * open beforehand, or that the batch opened itself, are closed at the end. The queue then runs
 * through the manager, and Ran tells Show that it did.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.SDK.Batch
{
    /// <summary>
    /// The batch window: the drawings as ExportRequest rows (drawing, sheet, page setup, output).
    /// Run queues one SaveAs bracket per output, opening (and auditing) each drawing before its
    /// first plot and closing the ones the user had not open, and processes the queue.
    /// </summary>
    internal class BatchForm : Form
    {
        private BatchCommandManager m_oManager;
        private int m_nRegCode;
        private ListView listRequests = new ListView();
        private ComboBox comboPageSetup = new ComboBox();
        private CheckBox checkAudit = new CheckBox();
        private Label labelStatus = new Label();
        /// <summary>
        /// Read by BatchCommandManager.Show after the dialog closes. It is true once any run has
        /// happened, whatever the outcome.
        /// </summary>
        internal bool Ran = false;

        public BatchForm(BatchCommandManager pManager, int pRegCode)
        {
            m_oManager = pManager;
            m_nRegCode = pRegCode;

            listRequests.SetBounds(8, 8, 520, 280);
            listRequests.View = View.Details;
            listRequests.FullRowSelect = true;
            listRequests.HideSelection = false;
            listRequests.Columns.Add("Drawing", 180);
            listRequests.Columns.Add("Sheet", 90);
            listRequests.Columns.Add("Page setup", 100);
            listRequests.Columns.Add("Output", 142);

            Label labelPageSetup = new Label();
            labelPageSetup.Text = "Page setup:";
            labelPageSetup.SetBounds(8, 299, 80, 20);
            comboPageSetup.DropDownStyle = ComboBoxStyle.DropDownList;
            comboPageSetup.SetBounds(90, 296, 160, 21);
            // The empty first entry means the row keeps the drawing's own page setup, because
            // PlotDoc skips the switch for an empty page setup.
            comboPageSetup.Items.Add("");
            comboPageSetup.Items.AddRange(Enum.GetNames(typeof(pbPageSetupTypeEnu)));
            comboPageSetup.SelectedIndex = 0;
            checkAudit.Text = "Audit drawings";
            checkAudit.SetBounds(270, 296, 150, 21);
            labelStatus.SetBounds(8, 328, 520, 20);
            Controls.AddRange(new Control[] { listRequests, labelPageSetup, comboPageSetup, checkAudit, labelStatus });

            AddButton("Add...", 8, new EventHandler(OnAdd));
            AddButton("Remove", 40, new EventHandler(OnRemove));
            AddButton("Sheets...", 72, new EventHandler(OnSheets));
            AddButton("Options...", 104, new EventHandler(OnOptions));
            AddButton("Run", 168, new EventHandler(OnRun));
            // Close has no handler of its own; its DialogResult ends the modal dialog, and it also
            // serves as the Escape button.
            Button close = AddButton("Close", 200, null);
            close.DialogResult = DialogResult.Cancel;
            CancelButton = close;

            Text = "Batch";
            ClientSize = new Size(630, 356);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        private Button AddButton(string pText, int pTop, EventHandler pClick)
        {
            Button button = new Button();
            button.Text = pText;
            button.SetBounds(540, pTop, 82, 26);
            if (pClick != null)
                button.Click += pClick;
            Controls.Add(button);
            return button;
        }

        private void AddRow(int pIndex, ExportRequest pRequest)
        {
            // The Tag carries the ExportRequest that OnSheets and OnRun read back; the row's
            // columns only display it.
            ListViewItem item = new ListViewItem(new string[] { pRequest.SourceFile, pRequest.Layout, pRequest.PageSetup, pRequest.Destination });
            item.Tag = pRequest;
            listRequests.Items.Insert(pIndex, item);
        }

        private void OnAdd(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Filter = "Drawings (*.dwg)|*.dwg|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    foreach (string file in dlg.FileNames)
                        AddRow(listRequests.Items.Count, new ExportRequest(file, "", comboPageSetup.Text, Path.ChangeExtension(file, ".pdf")));
            }
        }

        private void OnRemove(object sender, EventArgs e)
        {
            // Always removes the first selected item, because each removal changes the selection
            // collection.
            while (listRequests.SelectedItems.Count > 0)
                listRequests.SelectedItems[0].Remove();
        }

        /// <summary>
        /// Picks the sheets of the selected row's drawing: the row becomes one row per sheet.
        /// </summary>
        private void OnSheets(object sender, EventArgs e)
        {
            if (listRequests.SelectedItems.Count == 0)
                return;
            ListViewItem item = listRequests.SelectedItems[0];
            ExportRequest request = (ExportRequest)item.Tag;
            // Opening through the manager records a drawing that was not already open as opened by
            // the batch, so Show closes it later. doc may be null if the open fails.
            ANativeDoc doc = m_oManager.Open(request.SourceFile);
            using (SheetSelectionDialog dlg = new SheetSelectionDialog())
            {
                if (dlg.ShowSheetSelection(this, doc, Path.GetFileName(request.SourceFile), request.Layout) != DialogResult.OK)
                    return;
                ArrayList sheets = new ArrayList();
                // A whole-document choice with no open document yields no sheets, so the row is
                // left unchanged.
                if (dlg.WholeDocumentSelected && doc != null)
                    for (int i = 0; i < doc.SheetCount; i++)
                        sheets.Add(doc.GetSheetName(i));
                else if (!dlg.WholeDocumentSelected)
                    sheets.AddRange(dlg.CheckedSheets);
                if (sheets.Count == 0)
                    return;

                // The replacement rows take the removed row's place in order. A row at index 2
                // split into sheets A and B becomes rows 2 and 3.
                int index = item.Index;
                item.Remove();
                foreach (string sheet in sheets)
                    AddRow(index++, new ExportRequest(request.SourceFile, sheet, request.PageSetup, request.Destination));
            }
        }

        private void OnOptions(object sender, EventArgs e)
        {
            m_oManager.ShowOptions(Handle.ToInt32());
        }

        private void OnRun(object sender, EventArgs e)
        {
            if (listRequests.Items.Count == 0)
                return;
            // The whole command list is cleared, including commands from an earlier run, so the
            // status count below covers this run only.
            m_oManager.Commands.Clear();
            ArrayList outputs = new ArrayList();
            ArrayList files = new ArrayList();
            foreach (ListViewItem item in listRequests.Items)
                if (!outputs.Contains(((ExportRequest)item.Tag).Destination))
                    outputs.Add(((ExportRequest)item.Tag).Destination);

            // IDs start at 1 and increase per output. Plot finds its PubDoc by matching this ID
            // against the open SaveAs_Begin commands.
            uint id = 0;
            foreach (string output in outputs)
            {
                m_oManager.SaveAs_Begin(++id, output);
                foreach (ListViewItem item in listRequests.Items)
                {
                    ExportRequest request = (ExportRequest)item.Tag;
                    if (request.Destination != output)
                        continue;
                    // files makes each drawing get an OpenDoc (and AuditDoc) only before its first
                    // plot, even when its rows span several outputs.
                    if (!files.Contains(request.SourceFile))
                    {
                        files.Add(request.SourceFile);
                        m_oManager.OpenDoc(request.SourceFile);
                        if (checkAudit.Checked)
                            m_oManager.AuditDoc(request.SourceFile, true);
                    }
                    m_oManager.PlotDoc(id, request.SourceFile, request.Layout, request.PageSetup, null);
                }
                m_oManager.SaveAs_End();
            }
            // A drawing the user already had open through the plug-in passes neither test and
            // stays open. These CloseDoc commands run after every SaveAs_End.
            foreach (string file in files)
                if (!m_oManager.CheckOpenDoc(file) || m_oManager.OpenedByBatch(file))
                    m_oManager.CloseDoc(file, false);

            m_oManager.ProcessCommands(Handle.ToInt32(), true, m_nRegCode);
            Ran = true;

            // The count covers every queued command. One output with two sheets of one drawing
            // queues SaveAs_Begin, OpenDoc, PlotDoc, PlotDoc, SaveAs_End and CloseDoc, so a clean
            // run reads "6 of 6 commands finished".
            int finished = 0;
            foreach (BatchCommand cmd in m_oManager.Commands)
                if (cmd.CommandState == BatchCommandState.CMD_FINISH)
                    finished++;
            labelStatus.Text = finished + " of " + m_oManager.Commands.Count + " commands finished";
        }
    }
}
