// Stand-in for Mirilix.Registration (the maker's licence check): a small working replacement written for this project; not the maker's code. It always refuses.
using System;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace Mirilix.Registration
{
	/// <summary>
	/// The licence check. There is no licence server behind this stand-in, so no product is ever
	/// registered: no serial number, no licensed version, and the registration step refuses.
	/// Nothing (key, setting, file or date) changes that. Each question is written to the log
	/// set with SetLog.
	/// </summary>
	public class RegStein
	{
		private Lager m_oLog = null;

		public RegStein()
		{
		}

		/// <summary>
		/// The log to write to; null for none.
		/// </summary>
		public void SetLog(Lager pLog)
		{
			m_oLog = pLog;
		}

		public bool IsRegistered(int pRegCode)
		{
			Log("IsRegistered", pRegCode, "not registered");
			return false;
		}

		public string GetSerialNumber(int pRegCode)
		{
			Log("GetSerialNumber", pRegCode, "no serial number");
			return "";
		}

		public string GetVersionNumber(int pRegCode)
		{
			Log("GetVersionNumber", pRegCode, "no licensed version");
			return "";
		}

		/// <summary>
		/// The registration step run inside the caller's process; true when the product is registered.
		/// </summary>
		public bool ShowInProcess(int pHwnd, bool pForce, int pRegCode)
		{
			Log("ShowInProcess", pRegCode, "refused: no licence server");
			return false;
		}

		public bool ShowInProcess(IWin32Window pOwner, bool pForce, int pRegCode)
		{
			Log("ShowInProcess", pRegCode, "refused: no licence server");
			return false;
		}

		private void Log(string pCall, int pRegCode, string pAnswer)
		{
			if(m_oLog != null)
				m_oLog.Log("RegStein." + pCall, "product " + pRegCode + ": " + pAnswer);
		}
	}
}
