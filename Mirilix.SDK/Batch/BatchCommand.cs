using System;

namespace Mirilix.SDK.Batch
{
    /// <summary>
    /// One command of the batch queue. A PlotDoc command keeps { layout, page setup, custom settings }
    /// in Param; a SaveAs_Begin command gets its PubDoc in Param while its bracket is processed.
    /// BFlag is the save flag of AuditDoc and CloseDoc.
    /// </summary>
    public class BatchCommand : IBatchCommand
    {
        private static readonly string[] STATE_TEXT = { "Idle", "Started", "Processing", "Finished", "Cancelled", "Error" };

        private BatchCommandEnum m_eCommand;
        private uint m_nID;
        private string m_sFileName;
        private BatchCommandState m_eState = BatchCommandState.CMD_IDLE;
        private object m_oParam;
        private bool m_bFlag;

        public BatchCommand(BatchCommandEnum pCommand, uint pID, string pFileName, object pParam, bool pBFlag)
        {
            m_eCommand = pCommand;
            m_nID = pID;
            m_sFileName = pFileName;
            m_oParam = pParam;
            m_bFlag = pBFlag;
        }

        public BatchCommandEnum Command { get { return m_eCommand; } set { m_eCommand = value; } }

        public uint ID { get { return m_nID; } set { m_nID = value; } }

        public string FileName { get { return m_sFileName; } set { m_sFileName = value; } }

        public BatchCommandState CommandState { get { return m_eState; } set { m_eState = value; } }

        public object Param { get { return m_oParam; } set { m_oParam = value; } }

        public bool BFlag { get { return m_bFlag; } set { m_bFlag = value; } }

        /// <summary>
        /// The command, its ID, its file and, for a plot, the layout: "PLOT_DOC [1] C:\a.dwg : Layout1".
        /// </summary>
        public override string ToString()
        {
            string text = m_eCommand.ToString().Substring(6) + " [" + m_nID + "] " + m_sFileName;
            object[] plot = m_oParam as object[];
            if (plot != null && plot[0] != null)
                text += " : " + plot[0];
            return text;
        }

        public string StateString()
        {
            return STATE_TEXT[(int)m_eState];
        }
    }
}
