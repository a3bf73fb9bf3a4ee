using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Mirilix.SDK
{
	/// <summary>
	/// Corresponds to an actual document loaded into the native platform.
	/// Wraps an interface to the native loaded document
	/// </summary>
	[GuidAttribute("10CC5607-2DE6-47f2-85FC-C5E3760C35BB")]
	public abstract class ANativeDoc : INativeDoc
	{
		/// <summary>
		/// Default page setup for current spreadsheed
		/// </summary>
        protected APageSetup m_oPageSetup;

		protected PbWindowStateEnu m_eWindowState;
	
		protected APlugin m_oPlugin;
		/// <summary>
		/// storage memeber for global page setup and selected page setup type (see SelectedPageSetup)
		/// </summary>
        protected pbPageSetupTypeEnu m_SelectedPageSetupType;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pPlugin"></param>
		public ANativeDoc(APlugin pPlugin)
		{
			PushbuttonPub.log.Debug("constructor", StringDecoder.Decode("\u001954).(/9.5("));
        

			m_oPlugin = pPlugin;
			m_oPageSetup = null;
			m_eWindowState = PbWindowStateEnu.pbNorm;
		}

		/// <summary>
		/// Object which encapsulates settings concerning document layout.
		/// </summary>
        [DispId(12)]
        public APageSetup PageSetup
        {
            get
            {
				return m_oPageSetup;
            }
        }

        /// <summary>
        /// If selected page setup Global (pbGlobalPageSetup)
        /// return type based on current sheet
        /// </summary>
        [DispId(18)]
        public pbPageSetupTypeEnu SelectedPageSetup
        {
            get
            {
                if (m_SelectedPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
                    return pbPageSetupTypeEnu.pbGlobalPageSetup;

                return m_oPageSetup.PageSetupType;
            }
            set
            {
                m_SelectedPageSetupType = value;
                if (m_SelectedPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
                    m_oPageSetup.Initialize(this,  m_SelectedPageSetupType);
            }
        }

		/// <summary>
		/// Native bridge for initializing integration object
		/// </summary>
		/// <param name="pCadDoc">Document object</param>
		/// <returns>True if initilized</returns>
		[DispId(1)]
		public abstract bool Initialize(object pCadDoc);

		/// <summary>
		/// Native bridge for openning documents
		/// </summary>
		/// <param name="pNativeApp"></param>
		/// <param name="pFileName">Document file path.</param>
		/// <returns>True if initilized</returns>
		[DispId(2)]
		public abstract bool OpenDoc(ref object pNativeApp, string pFileName);

		/// <summary>
		/// Native bridge for openning documents
		/// </summary>
		/// <param name="pNativeApp">Document file path.</param>
		/// <param name="pDoc">ANativeDoc.</param>
		/// <returns>True if initilized</returns>
		[DispId(3)]
		public abstract bool GetDoc(ref object pNativeApp, ref object pDoc);

		/// <summary>
		/// Plot layout, sheet or view to a current PubDoc object.
		/// </summary>
		/// <param name="pubDoc">A PubDoc object page gets plotted to.</param>
		/// <param name="pSheetName">Layout, view or sheet name. Sheet name must by colon separated as follows: layout name:view name</param>
		/// <param name="pJobOptions">Job Options of converted page.</param>
		/// <param name="Silent">True to print silently. In general this causes background processing to be performed.</param>
		/// <param name="PlotByView">True to indicate plot by view rather than by Layout.</param>
		/// <returns><see cref="AddToPubDocResultEnu"/> value based on outcome.</returns>
		[DispId(4)]
		public abstract AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView);
		
		/// <summary>
		/// Plot layout, sheet or view to a current PubDoc object.
		/// </summary>
		/// <param name="pubDoc">A PubDoc object page gets plotted to.</param>
		/// <param name="pSheetName">Layout, view or sheet name. Sheet name must by colon separated as follows: layout name:view name</param>
		/// <param name="pJobOptions">Job Options of converted page.</param>
		/// <param name="Silent">True to print silently. In general this causes background processing to be performed.</param>
		/// <param name="PlotByView">True to indicate plot by view rather than by Layout.</param>
		/// <param name="pXw">XML Writer for logging information about the convert.</param>
		/// <returns><see cref="AddToPubDocResultEnu"/> value based on outcome.</returns>
		[DispId(24)]
		public abstract AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw);

		/// <summary>
		/// Closes current document
		/// </summary>
		/// <param name="pSave">Save before closing document</param>
		/// <returns>True if success, false otherwise</returns>
		[DispId(5)]
		public abstract bool CloseDoc(bool pSave);

		/// <summary>
		/// Releeases all memory allocated by this object.
		/// </summary>
		/// <returns>True if success, false otherwise</returns>
		[DispId(6)]
		public abstract bool ReleaseDoc();
    
		/// <summary>
		/// Sends commands to native based on sub-command and sub-sub-command.
		/// </summary>
		/// <param name="pCmd">Commands understandable by native plugin</param>
		/// <param name="pArgs">Arguments accompanied with initial command</param>
		/// <returns>True if accepted</returns>
		[DispId(7)]
		public abstract bool ExeCmd(string pCmd, string pArgs);

		/// <summary>
		/// Total number of layouts or viewports existed in target document
		/// </summary>
		[DispId(8)]
		public abstract int SheetCount{ get;}

		/// <summary>
		/// Layout name gotten by an index as optput from GetSheetName.
		/// </summary>
		/// <param name="pSheetNum">Index of layout</param>
		/// <returns>Layout name given in index</returns>
		[DispId(9)]
		public abstract string GetSheetName(int pSheetNum);

		/// <summary>
		/// Current working sheet. For Autocad MDI it is valid Layout name
		/// otherwise - ViewPort name.
		/// </summary>
		[DispId(10)]
		public abstract string CurrentSheetName{ get; set; }

		/// <summary>
		/// Current working page type. For Autocad MDI it is valid "Layout" or
		/// "Viewport", otherwise - by false, you cannot distinguish between 
		/// different page types.
		/// </summary>
		[DispId(11)]
		public abstract string CurrentPageType{ get; }

		/// <summary>
		/// State of the window
		/// </summary>
		[DispId(13)]
		public abstract PbWindowStateEnu WindowState
		{
			get;
			set;
		}

		/// <summary>
		/// Get full path name for current document including the path itself.
		/// </summary>
		[DispId(14)]
		public abstract string FullName{ get;}

		/// <summary>
		/// Get document file name excluding it's path.
		/// E.g. "SomeName.dwg" vs. "c:/SomeName.dwg"
		/// </summary>
		[DispId(15)]
		public abstract string Name { get;} 

		/// <summary>
		/// Checks whether current native document is in focus.
		/// </summary>
		[DispId(16)]
		public abstract bool IsActive { get;} 

		/// <summary>
		/// Force a redraw of the view.
		/// </summary>
		/// <returns>True if successful</returns>
		[DispId(17)]
		public abstract bool Refresh();

		/// <summary>
		/// Ask native application to show point guide to catch one point from user
		/// </summary>
		/// <param name="pXpos">Coordinate X of a value choosed by user.</param>
		/// <param name="pYpos">Coordinate Y of a value choosed by user.</param>
		/// <returns>True if successful</returns>
		[DispId(19)]
		public abstract bool GetPoint(out double pXpos, out double pYpos);

		/// <summary>
		/// Ask native application to show point guide to catch two points from user
		/// </summary>
		/// <param name="pX1">Coordinate X of a 1st point choosed by user.</param>
		/// <param name="pY1">Coordinate Y of a 1st point choosed by user.</param>
		/// <param name="pX2">Coordinate X of a 2nd point choosed by user.</param>
		/// <param name="pY2">Coordinate Y of a 2nd point choosed by user.</param>
		/// <returns>True if successful</returns>
		[DispId(20)]
		public abstract bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2);
    
		/// <summary>
		/// Gets application specific data requested by name as provided by pKey
		/// </summary>
		/// <param name="pKey">Variable name</param>
		/// <returns>NativeData read from native application</returns>
		[DispId(21)]
		public abstract string[] GetNativeData(string pKey);

		/// <summary>
		/// Saves application specific data provided by plugin indexed by variable name.
		/// </summary>
		/// <param name="pKey">Variable name</param>
		/// <param name="pData">Data to store in. Note: double CR is treated as a terminating chr. 
		/// You also can eliminate a single CR by adding one extra to the end of your string.</param>
		/// <returns>True if successful</returns>
		[DispId(22)]
		public abstract bool SetNativeData(string pKey, string[] pData);

		/// <summary>
		/// Translate coordinates from screen's to world.
		/// </summary>
		/// <param name="pXpos">Screen's X coordinate</param>
		/// <param name="pYpos">Screen's Y coordinate</param>
		/// <param name="pX">World's coordinate X</param>
		/// <param name="pY">World's coordinate Y</param>
		/// <returns>True if successful</returns>
		[DispId(23)]
		public abstract bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY);
	}
}
