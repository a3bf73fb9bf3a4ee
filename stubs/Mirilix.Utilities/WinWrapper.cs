// Stand-in for Mirilix.Utilities (the maker's utility library): a small working replacement written for this project; not the maker's code.
using System;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
	/// <summary>
	/// A window handle handed over as an IWin32Window (owner of dialogs and message boxes).
	/// </summary>
	public class WinWrapper : IWin32Window
	{
		private IntPtr m_hHandle;

		public WinWrapper(IntPtr pHandle)
		{
			m_hHandle = pHandle;
		}

		public IntPtr Handle
		{
			get { return m_hHandle; }
		}
	}
}
