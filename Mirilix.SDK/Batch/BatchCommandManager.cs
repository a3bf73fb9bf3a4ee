using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Utilities;

namespace Mirilix.SDK.Batch
{
    /// <summary>
    /// The batch queue of PushbuttonPub and its run through the plug-in: documents are opened,
    /// audited and closed, and the plots between SaveAs_Begin and SaveAs_End go into one PubDoc,
    /// saved by SaveAs_End.
    /// </summary>
    public class BatchCommandManager : IBatchCommandManager
    {
        private PushbuttonPub m_oPub;
        private ArrayList m_oCommands = new ArrayList();
        private BatchCommand m_oCurrent = null;
        private Hashtable m_oOpenDocs = new Hashtable();    // file name -> ANativeDoc the batch opened
        private Stack m_oSaves = new Stack();               // the SaveAs_Begin commands whose bracket is open
        private int m_nRegCode = 0;                         // the host's code of the last Show or ProcessCommands
        private bool m_bCancel = false;

        // what PageSetupSwitch changed, for PageSetupRestore
        private ANativeDoc m_oSwitchDoc = null;
        private string m_sSwitchSheet;
        private pbPageSetupTypeEnu m_eSwitchType;

        // the drawing log and the output folder of a BatchBluePrint run
        private XmlTextWriter m_oXw = null;
        private string m_sOutputFolder = null;

        public BatchCommandManager(PushbuttonPub pPub)
        {
            m_oPub = pPub;
        }

        private APlugin Plugin
        {
            get { return m_oPub.Plugin; }
        }

        internal ArrayList Commands
        {
            get { return m_oCommands; }
        }

        #region The queue
        private BatchCommand Add(BatchCommandEnum pCommand, uint pID, string pFileName, object pParam, bool pBFlag)
        {
            BatchCommand cmd = new BatchCommand(pCommand, pID, pFileName, pParam, pBFlag);
            m_oCommands.Add(cmd);
            return cmd;
        }

        public BatchCommand OpenDoc(string pFileName)
        {
            return Add(BatchCommandEnum.BATCH_OPEN, 0, pFileName, null, false);
        }

        /// <summary>
        /// AUDIT the document; with pSaveFile it fixes the errors it finds (kept when the document is
        /// closed with saving).
        /// </summary>
        public BatchCommand AuditDoc(string pFileName, bool pSaveFile)
        {
            return Add(BatchCommandEnum.BATCH_AUDIT, 0, pFileName, null, pSaveFile);
        }

        public BatchCommand CloseDoc(string pFileName, bool pSaveFile)
        {
            return Add(BatchCommandEnum.BATCH_CLOSE, 0, pFileName, null, pSaveFile);
        }

        /// <summary>
        /// pPageSetup names a pbPageSetupTypeEnu (name or number; empty keeps the document's);
        /// pCustomSettings are "key=value" page setup settings. Both are applied through PageSetupSwitch.
        /// </summary>
        public BatchCommand PlotDoc(uint pID, string pFileName, string pLayoutName, string pPageSetup, string[] pCustomSettings)
        {
            return Add(BatchCommandEnum.BATCH_PLOT_DOC, pID, pFileName, new object[] { pLayoutName, pPageSetup, pCustomSettings }, false);
        }

        public BatchCommand SaveAs_Begin(uint pID, string pFileName)
        {
            return Add(BatchCommandEnum.BATCH_BEGIN_SAVE, pID, pFileName, null, false);
        }

        public BatchCommand SaveAs_End()
        {
            return Add(BatchCommandEnum.BATCH_END_SAVE, 0, null, null, false);
        }

        public BatchCommand CurrentCommand
        {
            get { return m_oCurrent; }
        }

        private ArrayList Idle()
        {
            ArrayList queue = new ArrayList();
            foreach (BatchCommand cmd in m_oCommands)
                if (cmd.CommandState == BatchCommandState.CMD_IDLE)
                    queue.Add(cmd);
            return queue;
        }
        #endregion

        #region Documents
        public bool CheckOpenDoc(string pFilename)
        {
            return GetOpenDoc(pFilename) != null;
        }

        /// <summary>
        /// The open ANativeDoc of the file (opened by the batch or known to the plug-in), or null.
        /// </summary>
        public object GetOpenDoc(string pFileName)
        {
            ANativeDoc doc = (ANativeDoc)m_oOpenDocs[pFileName];
            return doc != null ? doc : Plugin.GetDocByName(pFileName);
        }

        internal bool OpenedByBatch(string pFileName)
        {
            return m_oOpenDocs.ContainsKey(pFileName);
        }

        /// <summary>
        /// The open document of the file, opened through the plug-in when it is not open yet.
        /// </summary>
        internal ANativeDoc Open(string pFileName)
        {
            ANativeDoc doc = (ANativeDoc)GetOpenDoc(pFileName);
            if (doc == null)
            {
                doc = Plugin.OpenDoc(pFileName);
                if (doc != null)
                    m_oOpenDocs[pFileName] = doc;
            }
            return doc;
        }
        #endregion

        #region Processing
        /// <summary>
        /// Runs the idle commands of the queue in order. Each save goes through the licence check,
        /// as ConvertToPDF does before it publishes; a refused save writes nothing.
        /// </summary>
        public void ProcessCommands(int Hwnd, bool pShowProcess, int pRegCode)
        {
            Form progress = null;
            ListBox list = null;
            bool own = false;
            try
            {
                PushbuttonPub.log.Begin("ProcessCommands");
                m_nRegCode = pRegCode;
                m_bCancel = false;
                m_oSaves.Clear();
                ArrayList queue = Idle();

                // a caller that set the batch mode (BluePrintOptionsDialog.ExecBatch) keeps it
                own = Plugin.PluginMode != epbPluginMode.BATCH;
                Plugin.Hwnd = (IntPtr)Hwnd;
                if (own)
                {
                    Plugin.PluginMode = epbPluginMode.BATCH;
                    Plugin.OnBatchBeginStub();
                    m_bCancel = !Plugin.SetBatchEnabled();
                }

                if (pShowProcess)
                {
                    progress = new Form();
                    progress.Text = "Batch";
                    progress.ClientSize = new Size(480, 240);
                    progress.StartPosition = FormStartPosition.CenterScreen;
                    list = new ListBox();
                    list.Dock = DockStyle.Fill;
                    list.IntegralHeight = false;
                    Button cancel = new Button();
                    cancel.Text = "Cancel";
                    cancel.Dock = DockStyle.Bottom;
                    cancel.Click += delegate { m_bCancel = true; };
                    progress.Controls.Add(list);
                    progress.Controls.Add(cancel);
                    foreach (BatchCommand cmd in queue)
                        list.Items.Add(cmd.ToString() + "   " + cmd.StateString());
                    progress.Show();
                }

                for (int i = 0; i < queue.Count; i++)
                {
                    BatchCommand cmd = (BatchCommand)queue[i];
                    if (m_bCancel)
                    {
                        cmd.CommandState = BatchCommandState.CMD_CANCEL;
                        continue;
                    }
                    m_oCurrent = cmd;
                    cmd.CommandState = BatchCommandState.CMD_START;
                    ShowState(list, i, cmd);
                    cmd.CommandState = BatchCommandState.CMD_PROCESSING;
                    ShowState(list, i, cmd);
                    cmd.CommandState = Run(cmd, Hwnd, pRegCode) ? BatchCommandState.CMD_FINISH : BatchCommandState.CMD_ERROR;
                    ShowState(list, i, cmd);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                if (progress != null)
                    progress.Close();
                if (own)
                {
                    Plugin.ResetBatchEnabled();
                    Plugin.PluginMode = epbPluginMode.NORMAL;
                    Plugin.OnBatchEndStub();
                }
                PushbuttonPub.log.End(null);
            }
        }

        private static void ShowState(ListBox pList, int pIndex, BatchCommand pCmd)
        {
            if (pList == null)
                return;
            pList.Items[pIndex] = pCmd.ToString() + "   " + pCmd.StateString();
            pList.SelectedIndex = pIndex;
            Application.DoEvents();
        }

        private bool Run(BatchCommand pCmd, int Hwnd, int pRegCode)
        {
            bool result = false;
            try
            {
                PushbuttonPub.log.Begin(pCmd.ToString());
                ANativeDoc doc;
                switch (pCmd.Command)
                {
                    case BatchCommandEnum.BATCH_OPEN:
                        result = Open(pCmd.FileName) != null;
                        break;
                    case BatchCommandEnum.BATCH_AUDIT:
                        doc = (ANativeDoc)GetOpenDoc(pCmd.FileName);
                        result = doc != null && doc.ExeCmd("AUDIT", pCmd.BFlag ? "TRUE" : "FALSE");
                        break;
                    case BatchCommandEnum.BATCH_CLOSE:
                        doc = (ANativeDoc)GetOpenDoc(pCmd.FileName);
                        result = doc != null && doc.CloseDoc(pCmd.BFlag);
                        m_oOpenDocs.Remove(pCmd.FileName);
                        break;
                    case BatchCommandEnum.BATCH_BEGIN_SAVE:
                        if (m_sOutputFolder != null)
                            pCmd.FileName = Path.Combine(m_sOutputFolder, Path.GetFileName(pCmd.FileName));
                        pCmd.Param = new PubDoc();
                        m_oSaves.Push(pCmd);
                        Plugin.OnSaveAsBeginStub(pCmd.FileName);
                        result = true;
                        break;
                    case BatchCommandEnum.BATCH_PLOT_DOC:
                        result = Plot(pCmd);
                        break;
                    case BatchCommandEnum.BATCH_END_SAVE:
                        result = Save(Hwnd, pRegCode);
                        break;
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                result = false;
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }
            return result;
        }

        /// <summary>
        /// Plots the layout into the PubDoc of the open SaveAs_Begin with the same ID, under the
        /// command's page setup; the drawing log gets a DrawingInfo as in ConvertToPDF.
        /// </summary>
        private bool Plot(BatchCommand pCmd)
        {
            BatchCommand save = null;
            foreach (BatchCommand begin in m_oSaves)
                if (begin.ID == pCmd.ID)
                {
                    save = begin;
                    break;
                }
            ANativeDoc doc = (ANativeDoc)GetOpenDoc(pCmd.FileName);
            if (save == null || doc == null)
            {
                PushbuttonPub.log.Err(null, "No open document or SaveAs_Begin for this plot", null);
                return false;
            }

            object[] plot = (object[])pCmd.Param;
            string layout = (plot[0] as string) ?? "";
            string type = (string)plot[1];
            string[] custom = (string[])plot[2];
            bool switched = (type != null && type.Length > 0) || custom != null;
            if (switched && PageSetupSwitch(doc, layout, ref type, ref custom, false) != (int)AddToPubDocResultEnu.pbAddToPubDocSuccessful)
            {
                PageSetupRestore();
                return false;
            }

            if (m_oXw != null)
            {
                m_oXw.WriteStartElement("DrawingInfo");
                m_oXw.WriteElementString("FileName", HttpUtility.UrlEncode(Path.GetFileName(save.FileName)));
            }
            AddToPubDocResultEnu result = doc.PlotLayoutToPubDoc((PubDoc)save.Param, layout,
                Plugin.GlobalConversionSettings.GetJobOptsCopy(), true, false, m_oXw);
            if (m_oXw != null)
                m_oXw.WriteEndElement();

            if (switched)
                PageSetupRestore();
            return result >= AddToPubDocResultEnu.pbAddToPubDocSuccessful;
        }

        /// <summary>
        /// Closes the bracket opened last: saves its PubDoc with the host's code (PubDoc.SaveAs).
        /// </summary>
        private bool Save(int Hwnd, int pRegCode)
        {
            if (m_oSaves.Count == 0)
                return false;
            BatchCommand save = (BatchCommand)m_oSaves.Pop();
            PubDoc pubDoc = (PubDoc)save.Param;
            if (!PushbuttonPub.ShowRegister(Hwnd, pRegCode))
                return false;

            pubDoc.SetDocInfo(Path.GetFileNameWithoutExtension(save.FileName), Environment.UserName, DateTime.Now, DateTime.Now);
            pubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + Plugin.Version());
            Plugin.OnSaveAsNotifyStub(pubDoc);
            pbSaveAsResultEnu result = pubDoc.SaveAs(Hwnd, pRegCode, save.FileName, Plugin.GlobalConversionSettings.AppName);
            // the file is written when only the viewer is missing
            if (result < pbSaveAsResultEnu.SaveAsSuccessful && result != pbSaveAsResultEnu.ViewerNotInstalled)
            {
                PushbuttonPub.log.Err(null, result.ToString() + ", " + pubDoc.ConverterErrorDescription, null);
                return false;
            }
            Plugin.OnSaveAsEndStub(save.FileName);
            return true;
        }
        #endregion

        #region Page setup
        /// <summary>
        /// Makes pSheetName the current sheet, initializes the document's page setup with the type
        /// pType names (a pbPageSetupTypeEnu name or number; empty keeps the type) and sets the
        /// "key=value" pCustomSettings. pType and pCustomSettings come back holding the previous
        /// values. pDisplay tells the user when the switch failed. Returns an AddToPubDocResultEnu value.
        /// </summary>
        public int PageSetupSwitch(ANativeDoc adoc, string pSheetName, ref string pType, ref string[] pCustomSettings, bool pDisplay)
        {
            AddToPubDocResultEnu result = AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
            try
            {
                PushbuttonPub.log.Begin("PageSetupSwitch");
                APageSetup setup = adoc.PageSetup;
                m_oSwitchDoc = adoc;
                m_sSwitchSheet = adoc.CurrentSheetName;
                m_eSwitchType = setup.PageSetupType;
                adoc.CurrentSheetName = pSheetName;

                // the values in force before the switch
                string[] old = null;
                if (pCustomSettings != null)
                {
                    old = new string[pCustomSettings.Length];
                    for (int i = 0; i < pCustomSettings.Length; i++)
                        old[i] = pCustomSettings[i].Split('=')[0] + "=" + setup.GetString(pCustomSettings[i].Split('=')[0]);
                }

                if (pType != null && pType.Length > 0
                    && !setup.Initialize(adoc, (pbPageSetupTypeEnu)Enum.Parse(typeof(pbPageSetupTypeEnu), pType, true)))
                    return (int)result;

                if (pCustomSettings != null)
                    foreach (string setting in pCustomSettings)
                    {
                        string[] pair = setting.Split(new char[] { '=' }, 2);
                        setup.Set(pair[0], pair[1]);
                    }
                pType = m_eSwitchType.ToString();
                pCustomSettings = old;
                result = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, pType, e);
            }
            finally
            {
                if (pDisplay && result != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                    PushbuttonPub.MsgBox(Plugin.Hwnd, "MSG_ERR_PAGE_SETUP_SWITCH", pType);
                PushbuttonPub.log.End(result.ToString());
            }
            return (int)result;
        }

        /// <summary>
        /// Goes back to the sheet and page setup type of the document before PageSetupSwitch.
        /// </summary>
        public bool PageSetupRestore()
        {
            bool result = false;
            try
            {
                PushbuttonPub.log.Begin("PageSetupRestore");
                if (m_oSwitchDoc != null)
                {
                    m_oSwitchDoc.CurrentSheetName = m_sSwitchSheet;
                    result = m_oSwitchDoc.PageSetup.Initialize(m_oSwitchDoc, m_eSwitchType);
                    m_oSwitchDoc = null;
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }
            return result;
        }
        #endregion

        #region Windows
        /// <summary>
        /// The batch window. Returns true when the queue was run from it. Documents the batch opened
        /// and left open are closed when the window closes.
        /// </summary>
        public bool Show(int Hwnd, int pRegCode)
        {
            bool result = false;
            try
            {
                PushbuttonPub.log.Begin("Show");
                m_nRegCode = pRegCode;
                using (BatchForm form = new BatchForm(this, pRegCode))
                {
                    form.ShowDialog(new WinWrapper((IntPtr)Hwnd));
                    result = form.Ran;
                }
                foreach (ANativeDoc doc in new ArrayList(m_oOpenDocs.Values))
                    doc.CloseDoc(false);
                m_oOpenDocs.Clear();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }
            return result;
        }

        /// <summary>
        /// The batch options (SettingsForm).
        /// </summary>
        public bool ShowOptions(int Hwnd)
        {
            using (SettingsForm form = new SettingsForm())
            {
                return form.ShowDialog(new WinWrapper((IntPtr)Hwnd)) == DialogResult.OK;
            }
        }

        public static void ShowHelp(int pHelpId)
        {
            PushbuttonPub.ShowHelp(null, pHelpId);
        }

        /// <summary>
        /// BluePrint.PDF over the queue: the options (shown when pShowForm, else as last saved),
        /// ExecBatch, the drawing log, the queue run with the outputs in the options' folder, then
        /// StopAutoCADProccess, or StartAutoCADProccess when something failed. The queue is run with
        /// the code of the last Show or ProcessCommands.
        /// </summary>
        public bool BatchBluePrint(IWin32Window pOwner, bool pShowForm)
        {
            bool result = false;
            try
            {
                PushbuttonPub.log.Begin("BatchBluePrint");
                int hwnd = pOwner == null ? 0 : pOwner.Handle.ToInt32();
                BluePrintOptionsDialog dlg = new BluePrintOptionsDialog(Plugin);
                if (pShowForm && dlg.ShowDialog(pOwner) != DialogResult.OK)
                    return false;
                if (!dlg.ExecBatch(hwnd, (int)epbPluginMode.BATCH))
                {
                    dlg.StartAutoCADProccess(hwnd, pShowForm);
                    return false;
                }

                m_oXw = dlg.CreateLogging();
                result = true;
                if (dlg.PublishToPdf())
                {
                    m_sOutputFolder = dlg.FileName;
                    ArrayList queue = Idle();
                    ProcessCommands(hwnd, pShowForm, m_nRegCode);
                    foreach (BatchCommand cmd in queue)
                        result &= cmd.CommandState == BatchCommandState.CMD_FINISH;
                }
                if (result)
                    dlg.StopAutoCADProccess(hwnd);
                else
                    dlg.StartAutoCADProccess(hwnd, false);
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                result = false;
            }
            finally
            {
                m_oXw = null;
                m_sOutputFolder = null;
                PushbuttonPub.log.End(result.ToString());
            }
            return result;
        }
        #endregion
    }
}
