using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Reflection;
using Mirilix.Utilities;

namespace Mirilix.SDK
{
	/// <summary>
	/// Implementation of this interface allows to attach an actual content conversion
	/// to the core Mirilix technology. All classes defined in the interface are the entry
	/// points to the core technology and must be implemented for each Mirilix "application"
	/// developer.
	/// </summary>
	[Guid("C03D3EE8-0A62-48fb-89F4-7E66510CD4F4")]
	public abstract class APlugin : IPlugin
	{
		protected  const string PBPDF_PLUGIN_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF\Plugins";

		/// <summary>
		/// Abstraction of events.
		/// </summary>
		public event OnAddPageDelegate		OnAddPage;
		public event OnSaveAsBeginDelegate	OnSaveAsBegin;
		public event OnSaveAsNotifyDelegate	OnSaveAsNotify;
		public event OnSaveAsEndDelegate	OnSaveAsEnd;
		public event OnBatchBeginDelegate	OnBatchBegin;
		public event OnBatchEndDelegate		OnBatchEnd;
		public event OnDocEventDelegate		OnDocOpen;
		public event OnDocEventDelegate		OnDocSave;
		public event OnDocEventDelegate		OnDocClose;

 		/// <summary>
		/// This object is created only once in AutoCAD application.
		/// It is written into a native platform container and remains static.
		/// You should always implement this object being defined as a 
		/// singleton object.
		/// </summary>
		protected ArrayList					m_oNativeDocs;
		
		protected AConversionSettings		m_oGlobalConversionSettings;
		protected object					m_oNativeApp;
		protected ANativeDoc				m_oSubActiveDoc;
		
		/// <summary>
		/// Mode confirutation variable indicating where an application is runnind in 
		/// some noninteractive model or running on a Server or interacts with a user.
		/// By default is is running using UI.
		/// </summary>
		private epbPluginMode				m_ePluginMode;

		/// <summary>
		/// As the plugin is not responsible for implementating UI 
		/// it needs this value to display own UI dialog.
		/// </summary>
		private WinWrapper					m_hPluginHwnd;

		internal static APlugin LoadPlugin(string pAppKey, object pNativeApp, bool pForceNative)
		{
			APlugin retval = null;

			try
			{
				PushbuttonPub.log.Begin("Create");

				// Retrieve assembly name from registry
				System.Reflection.Assembly pbPlugin = null;
				RegistryKey pPluginKey = Registry.LocalMachine.OpenSubKey(PBPDF_PLUGIN_REG_KEY);
				if(pPluginKey != null)
				{
					using(pPluginKey)
						pbPlugin = System.Reflection.Assembly.LoadFrom((String) pPluginKey.GetValue(pAppKey));
				}

				// Enumerate all classes in the assembly and find the one implementing IPlugin
				if(pbPlugin != null)
				{
					foreach (Type ty in pbPlugin.GetTypes())
					{
						foreach (Type pInterface in ty.GetInterfaces())
						{
							if (pInterface == typeof(IPlugin))
							{
								// Now, we have loaded a DLL that contains a class that 
								// implements our interface.  Create an instance of this class.
								retval = (APlugin) Activator.CreateInstance(ty);
								break;
							}
						}
						// the first class found is the plugin
						if(retval != null)
							break;
					}
				}
				// Initialize the object, this initialization
				// will pick up conversion settings. This has to be done automatically
				// to initialize plugin's global setting object
				if(retval != null && !pForceNative)
					retval.Initialize(pNativeApp);
				else if(retval != null)
					retval.InitializeNoApp();
			}
			catch(Exception e)
			{
                PushbuttonPub.log.Err(null, null, e);
			}
			finally
			{
				PushbuttonPub.log.End((retval != null).ToString());
			}

			return retval;
		}

		public APlugin()
		{
			// This is when it's run with no UI
			m_hPluginHwnd = new WinWrapper(IntPtr.Zero);

			m_oSubActiveDoc	= null;
			m_ePluginMode = epbPluginMode.NORMAL;
			m_oNativeDocs = new ArrayList();			
		}

		public epbPluginMode PluginMode
		{ 
			get
			{
				return m_ePluginMode;
			}
			set
			{
				m_ePluginMode = value;
			}
		}

		// Native platform functionality

		/*API*/
		/// <summary>
		/// Abstract method for initializing the plugin with the native application.
		/// </summary>
		[DispId(1)]
		public abstract bool Initialize(object pNativeApp);

		[DispId(2)]
		public abstract bool InitializeNoApp();

		/*API*/
		/// <summary>
		/// Callback for conversion action performed by the end user.
		/// This is a command which appear on the command line or
		/// is performed directly by end-user in platform GUI "ConvertToPDF" sub menu.
		/// </summary>
		/// <param name="pHwnd"></param>
		/// <param name="pRegCode"></param>
		[DispId(3)]
		public abstract bool ConvertToPDF(Int32 pHwnd, Int32 pRegCode);

		/// <summary>
		/// Callback for conversion action performed by the end user.
		/// This is a command which appear on the command line or
		/// is performed directly by end-user in platform GUI "ConvertToPDF" sub menu.
		/// </summary>
		/// <param name="pHwnd"></param>
		/// <param name="pRegCode"></param>
		/// <param name="pXw"></param>
		/// <param name="pOutputPath"></param>
		/// <param name="pPromtFileName"></param>
		/// <param name="pOpenInViewer"></param>
		/// <param name="pDeletePsFile"></param>
		[DispId(19)]
		public abstract bool ConvertToPDF(Int32 pHwnd, Int32 pRegCode, XmlTextWriter pXw, string pOutputPath, 
										bool pPromtFileName, bool pOpenInViewer, bool pDeletePsFile);

		/*API*/
		/// <summary>
		/// Plugin's version
		/// </summary>
		/// <returns>Version</returns>
		[DispId(4)]
		public abstract string Version();

		/*API*/
		[DispId(5)]
		public abstract void QuitApp();

		/*API*/
		/// <summary>
		/// Open native document object.  A mittigation consideration for 2 cases:
		/// native platforms which can have simultaneously several opened files,
		/// and those where just 1 can be openned.
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns></returns>
		[DispId(6)]
		public ANativeDoc OpenDoc(string pFileName)
		{
			try
			{
				ANativeDoc retDoc = CreateNativeDoc();
				if(retDoc != null && retDoc.OpenDoc(ref m_oNativeApp, pFileName))
					return retDoc;
			}
			catch (Exception e)
			{
                PushbuttonPub.log.Err("OpenDoc", pFileName, e);
			}
			return null;
		}

		[DispId(7)]
		public ANativeDoc GetDoc(ref object Doc)
		{
			// For every native implementation this code must be replaced
			return null;
		}

		/*API*/
		/// <summary>
		/// This could be use if Brewery is to be run concurrently (that is
		/// could be called from different threads simultaneously.  Since it employes
		/// upper imlementaion we cannot promise multithreading support.
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns></returns>
		[DispId(8)]
		public ANativeDoc GetDocByName(string pFileName)
		{			
			try
			{
				if (m_oNativeDocs != null)
				{
					foreach (ANativeDoc nativeDoc in m_oNativeDocs)
					{
						if (nativeDoc.FullName == pFileName)
							return nativeDoc;
					}
				}
			}
			catch (Exception e)
			{
                PushbuttonPub.log.Err("GetDocByName", pFileName, e);
			}
			return null;
		}

		[DispId(9)]
		public abstract ANativeDoc GetActiveDoc();

 		[DispId(10)]
		public void SetSubActiveDoc(ANativeDoc pNativeDoc)
		{
			m_oSubActiveDoc = pNativeDoc;
		}

		// Internal helpers to work with the only object of a class
		/*API*/
		protected abstract ANativeDoc CreateNativeDoc();

		/*API*/
		/// <summary>
		/// An UPE kernel needs an abstraction of native doccument. For maintaining purpose we create
		/// a collection which simply holds all documents which is supported by current native tool.
        /// This doesn't mean the same as MDI(multi) and SDI (a single) document
		/// was openned. With the support of this data, you can gain access to any document which had 
		/// been opened by help of UPE navigation tools.
		/// </summary>
		internal void RemoveNativeDoc(int DocIndex)
		{
			m_oNativeDocs.RemoveAt(DocIndex);
		}

		// Public Properties

		/*API*/ /// <returns>Returns an instance of conversion settings singleton object</returns>
		[DispId(11)]
		public AConversionSettings GlobalConversionSettings
		{
			get
			{
				return m_oGlobalConversionSettings;
			}
		}

		/*API*/
		[DispId(13)]
		public object NativeApp
		{
			get
			{
				return m_oNativeApp;
			}
		}

		/*API*/ /// <returns>Returns a list of documents that are opened in a session.</returns>
		[DispId(14)]
		public object NativeDocList
		{
			get
			{
				return m_oNativeDocs;
			}
		}

		/// <summary>
		/// Abstract methos due to native API support.
		/// </summary>
		[DispId(15)]
		public abstract string GetHelpFile();

		/// <summary>
		/// Anynchronous flag, abstract don't know how to implement hook here. The flag
		/// setting notifies AcadApp when BluePrint.PDF is in process.
		/// BluePrint.PDF might client-application run asynchronously, although 
		/// <see cref="PlotLayoutToPubDoc"/> is synchronous.
		/// </summary>
		/// <returns>True if success.</returns>
		[DispId(16)]
		public abstract bool SetBatchEnabled();

		/// <summary>
		/// Anynchronous flag, abstract don't know how to implement hook here.
		/// </summary>
		[DispId(17)]
		public abstract bool ResetBatchEnabled();

		[DispId(18)]
		public IntPtr Hwnd
		{ 
			get
			{
				return m_hPluginHwnd.Handle;
			}
			set
			{
				m_hPluginHwnd = new WinWrapper(value);
			}
		}

		/// <summary>
		/// Runs request through plug-ins environment as if it were called externally from 
		/// autoCAD or equivalent application.  Allows pluggin to run without autoCAD.
		/// </summary>
		/// <param name="pHwnd"></param>
		/// <param name="pRegCode"></param>
		[DispId(20)]
		public void BluePrintPDF(Int32 pHwnd, Int32 pRegCode)
		{
			try
			{
				string filename = GetActiveDoc().FullName;

				if  (System.IO.Path.GetDirectoryName(filename).Length == 0)
				{
					PushbuttonPub.MsgBox(new IntPtr(pHwnd), 
                                        "Please, Save Document before using BluePrint.PDF");

					return;
				}

				WinWrapper hwnd = new WinWrapper((IntPtr) pHwnd);
				BluePrintOptionsDialog DlgPbPublish = new BluePrintOptionsDialog(this);
				if(DlgPbPublish.ShowDialog(hwnd) ==  DialogResult.OK)
				{
					// Excute batch, if Activity failed, user has to be offered
					// to correct information.
					if( DlgPbPublish.ExecBatch(pHwnd, (int)epbPluginMode.BATCH))
					{
						// Batch applied 
						bool bPublished = false;
						XmlTextWriter pXw = DlgPbPublish.CreateLogging();
						if(DlgPbPublish.PublishToPdf())
						{
							bPublished = this.ConvertToPDF(pHwnd, 
													pRegCode,
													pXw,
													DlgPbPublish.FileName, 
													false,
													DlgPbPublish.OpenInViewer(),
													true );
						}
						if(DlgPbPublish.PublishToPdf())
						{
							if(bPublished)
								DlgPbPublish.StopAutoCADProccess(pHwnd);
							else
								DlgPbPublish.StartAutoCADProccess(pHwnd,
                                                                  false );
						}
						else
							DlgPbPublish.StopAutoCADProccess(pHwnd);								
					}
					else // Activity failed - set the focus back to dialog
						DlgPbPublish.StartAutoCADProccess(pHwnd,
                                                          true );
				}
			}// try
			catch (Exception e)
			{
                PushbuttonPub.log.Err("BluePrintPDF", null, e);
			}
		}  //BluePrintPDF

		internal WinWrapper GetWindowHandle()
		{
			return m_hPluginHwnd;
		}

		internal void SetWindowHandle(WinWrapper pHwnd)
		{
			m_hPluginHwnd = pHwnd;
		}

		/// <summary>
		/// Raises the OnAddPage event for a page added to the published document.
		/// </summary>
		/// <param name="pPubDoc">Published document the page was added to.</param>
		/// <param name="pSheetName">Name of the sheet that was added.</param>
        public virtual void OnAddPageStub(PubDoc pPubDoc, string pSheetName)
        {
			if(OnAddPage != null)
				OnAddPage(pPubDoc, pSheetName);
        }
		
		public virtual  void OnSaveAsBeginStub(string pFileName)
		{
			if(OnSaveAsBegin != null)
				OnSaveAsBegin(pFileName);
		}
		  
		public virtual void OnSaveAsNotifyStub(PubDoc pPubDoc)
		{
			if(OnSaveAsNotify != null)
				OnSaveAsNotify(pPubDoc);
		}

		public virtual void OnSaveAsEndStub(string pFileName)
		{
			if(OnSaveAsEnd != null)
				OnSaveAsEnd(pFileName);
		}
		
		public virtual void OnBatchBeginStub()
		{
			if(OnBatchBegin != null)
				OnBatchBegin();
		}

		public virtual void OnBatchEndStub()
		{
			if(OnBatchEnd != null)
				OnBatchEnd();
		}

		public virtual void OnDocOpenStub(string pFileName)
		{
			if(OnDocOpen != null)
				OnDocOpen(pFileName);
		}
		
		public virtual void OnDocSaveStub(string pFileName)
		{
			if(OnDocSave != null)
				OnDocSave(pFileName);
		}
		
		public virtual void OnDocCloseStub(string pFileName)
		{
			if(OnDocClose != null)
				OnDocClose(pFileName);
		}
	} // class APlugin
}
