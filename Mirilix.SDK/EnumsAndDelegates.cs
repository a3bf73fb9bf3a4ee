/*
 * Gathers shared COM-visible option enums and the delegate signatures for document, save-as, page,
 * unit and batch events. Each enum carries a fixed Guid for a stable COM identity. Late-bound
 * callers pass the explicit member values, so renumbering a member changes what existing clients
 * mean.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using Mirilix.SDK.GUI;
using System.Windows.Forms;
using Mirilix.SDK.Batch;

namespace Mirilix.SDK
{
	#region GUIDs
	[Guid("D3DAA80C-5DD2-4815-865E-678CF1319003")]
	public enum SelectionTypeEnu {
	  pbPageSize = 0,
	  pbPlotStyle = 1,
	  pbJobOpts = 2
	}

	[Guid("D3DAA80C-5DD2-4815-865E-A78CF1319981")]
	public enum MediaUnits {
	  /// <summary>
	  /// Unknown is -1, which keeps it outside the valid unit values 0 and 1.
	  /// </summary>
	  Unknown = -1,
	  Inches = 0,
	  Millimeters = 1
	}

	[Guid("D3DAA80C-5DD2-4815-865E-678CF1319001")]
	public enum TabinPointSelectEnum {
	  /// <summary>
	  /// pbNone is -1, which marks no selection apart from the point and rectangle values.
	  /// </summary>
	  pbNone = -1,
	  pbPoint = 0,
	  pbRectangle = 1
	}

	[Guid("76A50544-71C3-49fb-8CB5-E8BCFE0BAA70")]
	public enum	epbPluginMode : int
	{
		NORMAL	= 0,
		BATCH	= 1
	}

	[Guid("76A50544-71C3-49fb-8CB4-E8BCFE0BEF69")]
	public enum pbOptimize {
	  pbPdfSize = 0,
	  pbPdfQuality = 1
	}
	#endregion

	#region Delegate
	public delegate void OnDocEventDelegate(string pFileName);
	public delegate void OnSaveAsBeginDelegate(string pFileName);
	public delegate void OnSaveAsEndDelegate(string pFileName);
	/// <summary>
	/// The notify delegate passes the whole PubDoc, while the begin and end delegates pass only a
	/// file name.
	/// </summary>
	public delegate void OnSaveAsNotifyDelegate(PubDoc pPubDoc);
	public delegate void OnAddPageDelegate(PubDoc pPubDoc, string pSheetName);
	public delegate void OnUnitsChangedDelegate(Units.BbUnits	pNewUnit);
	public delegate void OnBatchBeginDelegate();
	public delegate void OnBatchEndDelegate();
	#endregion
}
