/*
 * Declares a panel contract driven through int window handles by Start, Submit and Cancel. It
 * exposes read-only options, a temp directory and an XmlTextWriter. It raises OnButtonValid with a
 * bool state and OnSend with no arguments.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace Mirilix.SDK.GUI {
	#region Delegate
	public delegate void OnButtonValidDelegate(bool state);
	public delegate void OnSendDelegate();
	#endregion
	#region Enum
	/// <summary>
	/// With no explicit values, the members number 0, 1 and 2 in declaration order.
	/// </summary>
	public enum EmailMode
	  { DefaultClient,
	    SilentOutlook,
	    SMTP }
	#endregion
	#region Interface
	public interface IBbExpressPanel
	{
		void		OnOk();
		void		OnHelp();
		string		GetButtonText();
		bool		Start(int pHwnd, int pPDFCount);
		bool		Submit(int pHwnd);
		bool		Cancel(int pHwnd, bool pError);
		XmlTextWriter	XmlDataFile
		{
			get;
		}

		void		Switch();
		string		OrderTempDir
		{get;}
		bool		OpenInViewer
		{get;}
		bool		ProcessFiles
		{get;}
		bool		PDFOnly
		{get;}
		event		OnButtonValidDelegate OnButtonValid;
		event		OnSendDelegate OnSend;
	}
	#endregion
}
