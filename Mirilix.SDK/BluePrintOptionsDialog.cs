using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mirilix.Utilities;

namespace Mirilix.SDK
{
    /// <summary>
    /// The options of BluePrint.PDF (output folder, publish to PDF, open in viewer, audit the
    /// drawing first), kept per user. ExecBatch puts the plug-in in batch mode and does the batch
    /// part of the work; CreateLogging starts the drawing log (BluePrint.xml in the output folder)
    /// that the conversion fills with DrawingInfo; Stop/StartAutoCADProccess end the batch.
    /// </summary>
    internal class BluePrintOptionsDialog : Form
    {
        private const string REG_KEY = @"Software\Mirilix Software\Pushbutton PDF\BluePrint";

        private APlugin m_oPlugin;
        private XmlTextWriter m_oXw = null;
        private bool m_bBatch = false;
        private TextBox textFolder = new TextBox();
        private CheckBox checkPublish = new CheckBox();
        private CheckBox checkViewer = new CheckBox();
        private CheckBox checkAudit = new CheckBox();

        public BluePrintOptionsDialog(APlugin pPlugin)
        {
            m_oPlugin = pPlugin;

            Label labelFolder = new Label();
            labelFolder.Text = "Output folder:";
            labelFolder.SetBounds(8, 11, 90, 20);
            textFolder.SetBounds(100, 8, 260, 21);
            Button browse = new Button();
            browse.Text = "...";
            browse.SetBounds(366, 7, 30, 23);
            browse.Click += new EventHandler(OnBrowse);
            checkPublish.Text = "Publish to PDF";
            checkPublish.SetBounds(100, 40, 260, 21);
            checkViewer.Text = "Open in viewer";
            checkViewer.SetBounds(100, 64, 260, 21);
            checkAudit.Text = "Audit the drawing first";
            checkAudit.SetBounds(100, 88, 260, 21);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(224, 124, 82, 26);
            ok.DialogResult = DialogResult.OK;
            ok.Click += new EventHandler(OnOk);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(314, 124, 82, 26);
            cancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { labelFolder, textFolder, browse, checkPublish, checkViewer, checkAudit, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;

            Text = "BluePrint.PDF";
            ClientSize = new Size(404, 158);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            // the last saved options; the folder is the active drawing's until one is saved
            string folder = "";
            try { folder = Path.GetDirectoryName(m_oPlugin.GetActiveDoc().FullName); }
            catch (Exception) { }
            RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY);
            textFolder.Text = key == null ? folder : (string)key.GetValue("OutputFolder", folder);
            checkPublish.Checked = key == null || (string)key.GetValue("PublishToPdf", "1") == "1";
            checkViewer.Checked = key != null && (string)key.GetValue("OpenInViewer", "0") == "1";
            checkAudit.Checked = key != null && (string)key.GetValue("Audit", "0") == "1";
            if (key != null)
                key.Close();
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = textFolder.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    textFolder.Text = dlg.SelectedPath;
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_KEY);
            key.SetValue("OutputFolder", textFolder.Text);
            key.SetValue("PublishToPdf", checkPublish.Checked ? "1" : "0");
            key.SetValue("OpenInViewer", checkViewer.Checked ? "1" : "0");
            key.SetValue("Audit", checkAudit.Checked ? "1" : "0");
            key.Close();
        }

        /// <summary>
        /// The output folder.
        /// </summary>
        public string FileName
        {
            get { return textFolder.Text; }
        }

        public bool PublishToPdf()
        {
            return checkPublish.Checked;
        }

        public bool OpenInViewer()
        {
            return checkViewer.Checked;
        }

        /// <summary>
        /// Makes the output folder, sets the plug-in's mode (pMode: an epbPluginMode) with its batch
        /// settings and OnBatchBegin, and audits the active drawing when asked. False when any of it failed.
        /// </summary>
        public bool ExecBatch(int pHwnd, int pMode)
        {
            bool result = false;
            try
            {
                PushbuttonPub.log.Begin("ExecBatch");
                Directory.CreateDirectory(FileName);
                m_oPlugin.Hwnd = (IntPtr)pHwnd;
                m_oPlugin.PluginMode = (epbPluginMode)pMode;
                m_bBatch = true;
                m_oPlugin.OnBatchBeginStub();
                result = m_oPlugin.SetBatchEnabled()
                    && (!checkAudit.Checked || m_oPlugin.GetActiveDoc().ExeCmd("AUDIT", "TRUE"));
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, FileName, e);
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }
            return result;
        }

        /// <summary>
        /// Starts the drawing log, BluePrint.xml in the output folder.
        /// </summary>
        public XmlTextWriter CreateLogging()
        {
            m_oXw = new XmlTextWriter(Path.Combine(FileName, "BluePrint.xml"), Encoding.UTF8);
            m_oXw.Formatting = Formatting.Indented;
            m_oXw.WriteStartDocument();
            m_oXw.WriteStartElement("BluePrint");
            return m_oXw;
        }

        /// <summary>
        /// Ends the run: closes the drawing log and takes the plug-in out of batch mode (OnBatchEnd).
        /// </summary>
        public void StopAutoCADProccess(int pHwnd)
        {
            try
            {
                PushbuttonPub.log.Begin("StopAutoCADProccess");
                if (m_oXw != null)
                {
                    m_oXw.WriteEndDocument();
                    m_oXw.Close();
                    m_oXw = null;
                }
                if (m_bBatch)
                {
                    m_bBatch = false;
                    m_oPlugin.ResetBatchEnabled();
                    m_oPlugin.PluginMode = epbPluginMode.NORMAL;
                    m_oPlugin.OnBatchEndStub();
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>
        /// Ends a failed run as StopAutoCADProccess does and hands the work back to the user: with
        /// pShowOptions the options come up again to be corrected (OK saves them for the next run).
        /// </summary>
        public void StartAutoCADProccess(int pHwnd, bool pShowOptions)
        {
            PushbuttonPub.log.Begin("StartAutoCADProccess");
            StopAutoCADProccess(pHwnd);
            if (pShowOptions)
                ShowDialog(new WinWrapper((IntPtr)pHwnd));
            PushbuttonPub.log.End(null);
        }
    }
}
