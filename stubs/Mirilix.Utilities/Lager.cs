// Stand-in for Mirilix.Utilities (the maker's utility library): a small working replacement written for this project; not the maker's code.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
	/// <summary>
	/// The log. Nothing is written until Open names a file (a name without a folder goes to the
	/// temp folder); after Close it writes nothing again until the next Open. Each line carries the
	/// time and is indented by the depth of Begin/End blocks. Debug lines are written only while
	/// IsDebugingOn is set.
	/// </summary>
	public class Lager
	{
		private const string INDENT = "  ";

		private StreamWriter	m_oWriter = null;
		private string			m_sFileName = "";
		private Stack			m_oBlocks = new Stack();
		private bool			m_bDebug = false;
		private object			m_oLock = new object();

		public Lager()
		{
		}

		public bool IsDebugingOn
		{
			get { return m_bDebug; }
			set { m_bDebug = value; }
		}

		/// <summary>
		/// Starts a new log file and writes the header and serial number at its top.
		/// </summary>
		public void Open(string pFileName, string pHeader, string pSerial)
		{
			lock(m_oLock)
			{
				Close();
				m_sFileName = Path.Combine(Path.GetTempPath(), pFileName);
				FileStream stream = new FileStream(m_sFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
				m_oWriter = new StreamWriter(stream);
				m_oWriter.AutoFlush = true;
				m_oBlocks.Clear();
				Write(pHeader);
				Write("Serial: " + pSerial);
				Write("Opened: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			}
		}

		public void Close()
		{
			lock(m_oLock)
			{
				if(m_oWriter != null)
				{
					Write("Closed: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					m_oWriter.Close();
					m_oWriter = null;
				}
			}
		}

		/// <summary>
		/// Opens a block: the following lines are indented one step more until End.
		/// </summary>
		public void Begin(string pName)
		{
			lock(m_oLock)
			{
				Write("> " + pName);
				m_oBlocks.Push(pName);
			}
		}

		public void End()
		{
			End(null);
		}

		/// <summary>
		/// Closes the block opened last, with its result if one is given.
		/// </summary>
		public void End(string pResult)
		{
			lock(m_oLock)
			{
				string name = m_oBlocks.Count > 0 ? (string)m_oBlocks.Pop() : "";
				Write("< " + name + (pResult == null ? "" : " = " + pResult));
			}
		}

		public void Log(string pMessage)
		{
			Log(null, pMessage);
		}

		public void Log(string pLocation, string pMessage)
		{
			lock(m_oLock)
			{
				Write(Where(pLocation) + pMessage);
			}
		}

		public void Debug(string pLocation, string pMessage)
		{
			if(!m_bDebug)
				return;
			lock(m_oLock)
			{
				Write("DEBUG " + Where(pLocation) + pMessage);
			}
		}

		/// <summary>
		/// Writes an error: where (the open block when no location is given), the message and the exception.
		/// </summary>
		public void Err(string pLocation, string pMessage, Exception pException)
		{
			lock(m_oLock)
			{
				if(pLocation == null && m_oBlocks.Count > 0)
					pLocation = (string)m_oBlocks.Peek();
				Write("ERROR " + Where(pLocation) + pMessage);
				if(pException != null)
				{
					foreach(string line in pException.ToString().Split('\n'))
						Write("    " + line.TrimEnd('\r'));
				}
			}
		}

		/// <summary>
		/// Shows the log file to the user in a window (modal) with the given caption, the file name
		/// when the caption is empty. Does nothing when no log file was ever opened.
		/// </summary>
		public void Show(string pCaption)
		{
			string text;
			lock(m_oLock)
			{
				if(m_sFileName.Length == 0 || !File.Exists(m_sFileName))
					return;
				using(FileStream stream = new FileStream(m_sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using(StreamReader reader = new StreamReader(stream))
				{
					text = reader.ReadToEnd();
				}
			}

			using(Form form = new Form())
			{
				TextBox textBox = new TextBox();
				textBox.Multiline = true;
				textBox.ReadOnly = true;
				textBox.ScrollBars = ScrollBars.Both;
				textBox.WordWrap = false;
				textBox.Font = new Font(FontFamily.GenericMonospace, 9);
				textBox.Dock = DockStyle.Fill;
				textBox.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
				textBox.Select(0, 0);

				form.Text = (pCaption == null || pCaption.Length == 0) ? m_sFileName : pCaption;
				form.ClientSize = new Size(700, 450);
				form.StartPosition = FormStartPosition.CenterScreen;
				form.ShowInTaskbar = false;
				form.Controls.Add(textBox);
				form.ShowDialog();
			}
		}

		private string Where(string pLocation)
		{
			return (pLocation == null || pLocation.Length == 0) ? "" : pLocation + ": ";
		}

		// caller holds m_oLock
		private void Write(string pText)
		{
			if(m_oWriter == null)
				return;
			System.Text.StringBuilder line = new System.Text.StringBuilder(DateTime.Now.ToString("HH:mm:ss.fff "));
			for(int i = 0; i < m_oBlocks.Count; i++)
				line.Append(INDENT);
			line.Append(pText);
			m_oWriter.WriteLine(line.ToString());
		}
	}
}
