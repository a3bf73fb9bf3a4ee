/*
 * Defines result and option enums plus the top COM entry interface. That interface binds a native
 * host application under an app key and exposes the Plugin, GUI and Batch objects along with a
 * Version string. The binding calls report through pbResult, where 0 is success and every failure
 * code is negative.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix.SDK.GUI;
using System.Windows.Forms;
using Mirilix.SDK.Batch;

namespace Mirilix.SDK
{
	#region GUID
	[Guid("D3DAA80C-5DD2-4815-865E-558CF1319BE6")]
	public enum pbResult {
	  pbSuccess = 0,
	  pbNativeAppTypeUnknown = -1,
	  pbCreateNativeAppPluginFailed = -2,
	  pbCreateNativeAppFailed = -3
	}

	[Guid("E79A3690-9F5F-4951-9891-83FC9E52A138")]
	public enum pbColorDepthEnu {
		cMonochrome = 0,
		cGrayScale = 1,
		c16Color = 2,
		c256Color = 3,
		c24BitColor = 4
	};

	[Guid("3558841F-F1C1-4ab8-A5A1-1D4CA079596D")]
	public enum pbWhatToPlot {
		pbCurrentTab = 0,
		pbPdfAllTabs = 1
	};

	[Guid("309010B7-0946-4db4-A7EB-A17F40105551")]
	public enum pbPageSetupTypeEnu
	{
		/// <summary>
		/// With no explicit values, these members are 0, 1 and 2 in order.
		/// </summary>
		pbNativePageSetup,
		pbCustomPageSetup,
		pbGlobalPageSetup
	};

	[Guid("34DFE994-4213-4a5b-8BED-7F49A58A9F9E")]
	public enum pbUnitsEnu {
		pbInches = 0,
		pbMillimeters = 1
	};

	[Guid("BC148187-7033-40e4-86DE-E3E13422A234")]
	public enum pbSaveAsResultEnu
	{
		/// <summary>
		/// StartValue is 1, outside both the success value and the negative failure codes, so it
		/// can mark a result not yet set.
		/// </summary>
		StartValue						= 1,
		SaveAsSuccessful				= 0,
		NoPsFiles						= -1,
		ConverterNotAvail				= -3,
		FileTypeNotAvail				= -4,
		CreateTempTargetPsFailed		= -5,
		AddingJobOptionsFailed			= -6,
		AddingPsFileFailed				= -7,
		AddingPdfMarksFailed			= -8,
		ConverterFailed					= -9,
		DeleteExistingTargetFailed		= -10,
		MoveToTargetFailed				= -11,
		ViewerNotInstalled				= -12,
		NotRegisteredFailed				= -13,
		BlankTargetFileName				= -14,
		RegSettingsNotFound				= -15,
		UserCancel						= -16
	};

	[Guid("E53F4797-BBB2-447e-A8F7-0B076146BA9C")]
	public enum	PbWindowStateEnu : int
	{
		pbNorm								= 1,
		pbMin								= 2,
		pbMax								= 3
	};
	#endregion

	#region Interface
	[Guid("AF734805-D6FD-4405-9758-4D5E05A2D0BA")]
	public interface IPushbuttonPub
	{
		[DispId(1)]
		pbResult	SetNativeApp(string pAppKey, [In][MarshalAs(UnmanagedType.IDispatch)] object pNativeApp);
		
		[DispId(2)]
		pbResult	CreateNativeApp(string pAppKey);		
		
		[DispId(3)]
		pbResult	CreateNoApp(string pAppKey);		
		
		[DispId(4)]
		pbResult	ReleaseNativeApp();
		
		[DispId(5)]
		APlugin	Plugin
		{
			get;
		}
		
		[DispId(6)]
		GUITap GUI
		{
			get;
		}
		
		[DispId(7)]
		string Version
		{								
			get;
		}
		[DispId(8)]
		BatchCommandManager	Batch
		{
			get;
		}
	}
	#endregion		
}
