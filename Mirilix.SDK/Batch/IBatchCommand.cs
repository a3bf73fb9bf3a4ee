/*
 * Declares the COM-visible shape of one batch step: which document action it stands for, its
 * target file, a free-form parameter and where the step stands in its lifecycle. Fixed Guid and
 * DispId values keep type identities and dispatch numbers stable for late-bound COM callers.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.SDK.Batch
{
	#region Guids
	[Guid("C400B970-0AF5-4b2d-B337-FE1EC3B55F6A")]
	public enum BatchCommandEnum
	{
		BATCH_NOTHING = 0,
		BATCH_OPEN = 1,
		BATCH_CLOSE = 2,
		BATCH_AUDIT = 3,
		BATCH_BEGIN_SAVE = 4,
		BATCH_PLOT_DOC = 5,
		BATCH_END_SAVE = 6
	}

	[Guid("C400B971-0AF5-4b2d-B337-FE1EC3B55F6A")]
	public enum BatchCommandState
	{
		CMD_IDLE = 0,
		CMD_START = 1,
		CMD_PROCESSING = 2,
		CMD_FINISH = 3,
		CMD_CANCEL = 4,
		CMD_ERROR = 5
	}
	#endregion
	#region interface
	[Guid("C400B977-0AF5-4b2d-B337-FE1EC3B55F6A")]
	public interface IBatchCommand
	{
		[DispId(1)]
		BatchCommandEnum Command { get;set; }
		
		[DispId(2)]
		uint ID { get;set; }
		
		[DispId(3)]
		string FileName { get;set; }
		
		[DispId(4)]
		BatchCommandState CommandState { get;set; }
		
		[DispId(5)]
		object Param { get;set; }
	
		[DispId(6)]
		bool BFlag { get;set; }
	
		/// <summary>
		/// Redeclared here with its own DispId so that IDispatch clients can call ToString by
		/// number.
		/// </summary>
		[DispId(7)]
		string	ToString();
		
		[DispId(8)]
		string	StateString();
	}
	#endregion
}
