// Stand-in for Mirilix.Utilities (the maker's utility library): a small working replacement written for this project; not the maker's code.
//
// Message keys resource: a plain UTF-8 text file embedded as a manifest resource whose LogicalName is
// exactly the name given to the constructor (e.g. "mMsg.keys", "Mirilix.ZenroRel.AcadResource").
// One message per line:
//
//     KEY|Buttons|Icon|Text
//
//   KEY      the key the code passes, e.g. MSG_ERR_UNKNOWN_ERROR (matched exactly).
//   Buttons  a MessageBoxButtons name: OK, OKCancel, YesNo, YesNoCancel, RetryCancel, AbortRetryIgnore.
//   Icon     a MessageBoxIcon name: None, Error, Warning, Information, Question.
//   Text     the message; {0}, {1}... are replaced by the parameters in order, \n starts a new line.
//            The text may itself contain '|'.
// Empty lines and lines starting with # are skipped. A key that is not in the table is shown as it is
// (parameters put in), with OK and a warning icon. The caption is the caption given to the constructor.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	/// <summary>
	/// Message boxes by key, read from a message keys resource; help by topic.
	/// </summary>
	public class BBMsgBox
	{
		private class Message
		{
			public MessageBoxButtons Buttons;
			public MessageBoxIcon Icon;
			public string Text;
		}

		private Hashtable	m_oMessages = new Hashtable();
		private string		m_sHelpFile;
		private string		m_sCaption;
		private Lager		m_oLog;

		public BBMsgBox(string pResourceName, Assembly pAssembly, string pHelpFile, string pCaption, Lager pLog)
		{
			m_sHelpFile = pHelpFile;
			m_sCaption = pCaption;
			m_oLog = pLog;

			Stream stream = pAssembly.GetManifestResourceStream(pResourceName);
			if(stream == null)
			{
				Err("Message keys resource " + pResourceName + " not found in " + pAssembly.GetName().Name, null);
				return;
			}
			using(StreamReader reader = new StreamReader(stream))
			{
				string line;
				int number = 0;
				while((line = reader.ReadLine()) != null)
				{
					number++;
					line = line.Trim();
					if(line.Length == 0 || line.StartsWith("#"))
						continue;
					string[] parts = line.Split(new char[] { '|' }, 4);
					try
					{
						Message message = new Message();
						message.Buttons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), parts[1].Trim(), true);
						message.Icon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), parts[2].Trim(), true);
						message.Text = parts[3].Replace("\\n", "\n");
						m_oMessages[parts[0].Trim()] = message;
					}
					catch(Exception e)
					{
						Err(pResourceName + " line " + number + ": not KEY|Buttons|Icon|Text", e);
					}
				}
			}
		}

		/// <summary>
		/// Shows the message of the key with the parameters put in; returns the user's answer.
		/// </summary>
		public DialogResult MsgBox(IWin32Window pOwner, string pKey, string[] pParams)
		{
			Message message = (Message)m_oMessages[pKey];
			if(message == null)
			{
				if(m_oLog != null)
					m_oLog.Log("BBMsgBox.MsgBox", "No message for key: " + pKey);
				message = new Message();
				message.Buttons = MessageBoxButtons.OK;
				message.Icon = MessageBoxIcon.Warning;
				message.Text = pKey;
			}

			string text = message.Text;
			if(pParams != null)
			{
				for(int i = 0; i < pParams.Length; i++)
					text = text.Replace("{" + i + "}", pParams[i]);
			}

			// Mono's MessageBox takes only its own windows as owner; there a foreign (host) window shows it unowned.
			if(pOwner != null && pOwner.Handle != IntPtr.Zero &&
				(Control.FromHandle(pOwner.Handle) != null || Environment.OSVersion.Platform == PlatformID.Win32NT))
				return MessageBox.Show(pOwner, text, m_sCaption, message.Buttons, message.Icon);
			return MessageBox.Show(text, m_sCaption, message.Buttons, message.Icon);
		}

		/// <summary>
		/// Opens the help file at the topic.
		/// </summary>
		public void ShowHelp(Control pParent, int pTopicId)
		{
			if(m_oLog != null)
				m_oLog.Log("BBMsgBox.ShowHelp", m_sHelpFile + " topic " + pTopicId);
			Help.ShowHelp(pParent, m_sHelpFile, HelpNavigator.TopicId, pTopicId.ToString());
		}

		private void Err(string pMessage, Exception pException)
		{
			if(m_oLog != null)
				m_oLog.Err("BBMsgBox", pMessage, pException);
		}
	}
}
