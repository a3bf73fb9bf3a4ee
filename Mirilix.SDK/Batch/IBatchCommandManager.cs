/*
 * Declares the COM-facing batch manager. Its audit, open, close, plot and save-as methods each
 * return a BatchCommand, which matches the step kinds in BatchCommandEnum. The remaining members
 * check or fetch open documents, switch and restore page setups, and run the commands against a
 * window handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.SDK.Batch
{
	[Guid("31C31720-2CE9-38AE-A8FC-3B944053DD36")]
	public interface IBatchCommandManager
	{
		[DispId(1)]
		bool	Show(int Hwnd, int pRegCode);
		
		[DispId(2)]
		bool	ShowOptions(int Hwnd);

		[DispId(3)]
		BatchCommand	AuditDoc(string pFileName, bool pSaveFile);

		[DispId(4)]
		BatchCommand	OpenDoc(string pFileName);

		[DispId(5)]
		BatchCommand	CloseDoc(string pFileName, bool pSaveFile);

		[DispId(6)]
		BatchCommand	PlotDoc(uint pID, string pFileName, string pLayoutName, string pPageSetup, string[] pCustomSettings);
		
		[DispId(7)]
		BatchCommand	SaveAs_Begin(uint pID, string pFileName);

		[DispId(8)]
		BatchCommand	SaveAs_End();

		[DispId(9)]
		BatchCommand	CurrentCommand
		{
			get;
		}

		[DispId(10)]		
		bool			CheckOpenDoc(string pFilename);
		
		[DispId(11)]
		object			GetOpenDoc(string pFileName);

		[DispId(12)]
		void			ProcessCommands(int Hwnd, bool pShowProcess, int pRegCode );

		/// <summary>
		/// The ref parameters let the call hand an updated setup type and settings array back to
		/// the caller.
		/// </summary>
		[DispId(13)]
		int				PageSetupSwitch(ANativeDoc adoc, string pSheetName, ref string pType, ref string[] pCustomSettings, bool pDisplay);
		
		[DispId(14)]
		bool			PageSetupRestore();

		/// <summary>
		/// This member takes an IWin32Window owner rather than the int window handles used
		/// elsewhere.
		/// </summary>
		[DispId(15)]
		bool BatchBluePrint(IWin32Window pOwner, bool pShowForm);
	}
}
