using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Web;

using Mirilix.SDK;
using Mirilix.Utilities;

using AutoCAD;

using pbPub = Mirilix.SDK.PushbuttonPub;

//-----------------------------------------------------------------------------
namespace Mirilix.ZenroRel {

		//-----------------------------------------------------------------------------
		/// <summary>
		/// This is the AutoCAD INativeDoc Implementation.
		/// </summary>
		public class AcadNativeDoc:ANativeDoc {

				/// <summary>
				/// Model Space
				/// </summary>
				public const string MODEL_SPACE = "MODEL";

				/// <summary>
				/// Paper Space
				/// </summary>
				public const string PAPER_SPACE = "PAPER";

				/// <summary>
				/// Pseudo page/sheet name for the 'Current Tab'. Used for selecting PageSetup in the
				/// AddToPubDocOptions.
				/// </summary>
				public const string CURRENT_LAYOUT_TAB = "*CURRENT TAB*";

				/// <summary>
				/// Pseudo page/sheet name for the 'Last Active Layout'. Used for selecting PageSetup in the 
				/// AddToPubDocOptions.
				/// </summary>
				public const string LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";

				/// <summary>
				/// The plot types as AcadPageSetupTab stores them in "PlotType" (AutoCAD's AcPlotType
				/// numbers): Layout for a paper layout, Limits for the model layout.
				/// </summary>
				public enum PageTypePlotTypeValues {
						Display = 0,
						Extents = 1,
						Limits = 2,
						View = 3,
						Window = 4,
						Layout = 5
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// The AcquireActiveObject() methods have been replaced with GetActiveObject()'s,
				/// which are thread-specific.  Unfortunately, MirilixPDF uses multiple threads
				/// so the successful Open() and GetActiveObject() could be on separate threads.
				/// InternalActiveAcadNativeDoc is a fragile work-around.
				/// Another work-round that7 always seems to work is if the doc being open is
				/// already open, though protected view, then we get it from Documents collection.
				/// </summary>
				public static AcadNativeDoc InternalActiveAcadNativeDoc = null;

				
				/// <summary>
				/// This is the current AutoCAD Active Document Object.
				/// </summary>
				AcadDocument DocObject = null;

				/// <summary>
				/// This is a cache variable to hold the Mirilix Plugin Object that this NativeDoc has.
				/// </summary>
				AcadPlugin BbPlugin;        

				/// <summary>
				/// A flag indicating that the Doc has been closed.
				/// </summary>
				bool bClosed;

				/// <summary>
				/// Initialized flag to mark the Doc has had its attributes setup.
				/// </summary>
				bool Initialized = false;

				/// <summary>
				/// A global transformation scale to render points from the World datum
				/// to one that represents the layout or page.
				/// Used by ps2pdfwp, but could be used by other processes aswell
				/// </summary>
				double mGlobalScale = 1.0;

				/// <summary>
				/// A prefixed or otherwise global horizontal offset.
				/// </summary>
				double mXOffset = 0.0;

				/// <summary>
				/// A prefixed or otherwise global vertical oofset.
				/// </summary>
				double mYOffset = 0.0;
				bool bTransformSetup = false;

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method returns the Full Path of Acad Document.
				/// </summary>
				/// <param name="pAcadDoc">The active AcadDocument.</param>
				/// <returns>The Active Doc Name</returns>
				public static string GetTheDocName(AcadDocument pAcadDoc) {

						string DocName= "";
						
						if (pAcadDoc!=null) {

								DocName = pAcadDoc.FullName;

								// An unsaved drawing has an empty FullName, so its Name is
								// returned instead. A null document gives "".
								if (DocName.Length==0) {
										DocName = pAcadDoc.Name;
								}
						}

						return DocName;
				}
				
				//-----------------------------------------------------------------------------
				/// <summary>
				/// This is the constructor for the AcadNativeDoc implementation.
				/// </summary>
				public AcadNativeDoc (APlugin pPlugin) : base (pPlugin) {
					pbPub.log.Debug("ZenroRel.AcadNativeDoc.AcadNativeDoc()", null);	

					Initialized = false;
					
						BbPlugin = (AcadPlugin)pPlugin;
						
						m_SelectedPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
						DocObject     = null;        

						mGlobalScale = 1.0;
						mXOffset = 0.0;
						mYOffset = 0.0;
						bTransformSetup = false;
						bClosed = false;
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This is the NativeDoc Initialize Call
				/// It is called just after the constructor.  If it returns a false,
				/// the Mirilix will delete the NativeDocument.
				/// The number returned from this method is used by Mirilix
				/// to determining the native document type.  
				/// </summary>
				[DispId(1)]
				public override bool Initialize (Object pCadDoc) {
						bool success = true;
						try {
								pbPub.log.Begin("ZenroRel.AcadNativeDoc.Initialize()");

								// Reinitialising with the same document keeps bClosed and
								// DocObject unchanged and only refreshes the page setup.
								if (DocObject!=(AcadDocument)pCadDoc) {
										bClosed = false;
										BbPlugin.GetProductName();
										DocObject = (AcadDocument)pCadDoc;
								}
								
								if (m_oPageSetup==null) {
										m_oPageSetup = new AcadPageSetup();
								}
								
								m_oPageSetup.Initialize(this);

								Initialized = true;
								return true;
						}
						catch (Exception Er) {
								pbPub.log.Err(null, null, Er);
								success = false;
								return false;
						}
						finally {
								pbPub.log.End(success.ToString());
						}
				}

				//-----------------------------------------------------------------------------	
				internal void OnDocClose() {
						// The guard makes a second call do nothing, so the close notification and
						// ReleaseDoc happen at most once per open.
						if (bClosed==false) {
								bClosed = true;
								m_oPlugin.OnDocCloseStub(FullName);
								ReleaseDoc();
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called by Mirilix when the Native Application creates a 
				/// NativeDocument to open a document.
				/// </summary>
				[DispId(2)]
				public override bool OpenDoc(ref Object pNativeApp, string pFileName) {
						bool success = false;
						try {
								pbPub.log.Begin("ZenroRel.AcadNativeDoc.OpenDoc()");
								pbPub.log.Log(null, "FileName = " + pFileName);
								
								AcadApplication Acad = (AcadApplication)pNativeApp;
								// The static field is set only while Documents.Open runs and is
								// cleared in the finally block, so code reached through Open can
								// find this instance even when it runs on another thread.
								AcadNativeDoc.InternalActiveAcadNativeDoc = this;
								AcadDocument openedDoc = Acad.Application.Documents.Open(pFileName,false,Missing.Value);

								// Initialize runs only on the first open; the open succeeds
								// only if a document came back and is initialised.
								if (Initialized==false && openedDoc!=null) {
										success = Initialize(openedDoc);
								}
								bClosed = false;
								success = (openedDoc!=null && Initialized);
						}
						catch(Exception Err) {
								pbPub.log.Err(null, "Exception Opening AutoCad drawing!", Err);
						}
						finally {
								AcadNativeDoc.InternalActiveAcadNativeDoc = null;
								pbPub.log.End(success.ToString());
						}
						return success;
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called by Mirilix when the Native Application creates a
				/// NativeDocument with out a filename.  You can use this call to deny this
				/// feature by returning false.  Mirilix will then delete the NativeDoc.
				/// This in turn will kill the NativeApplication object, since the application
				/// is created during the Active NativeDoc's construction.
				/// Typically, this method would find the active document for the Application
				/// used by the NativeApplication.
				/// </summary>
				/// <param name="pNativeApp">This is a reference to the NativeApplication.
				/// It is created when the Native Document is Created.</param>
				[DispId(3)]
				public override bool GetDoc(ref Object pNativeApp, ref Object  pDoc) {
						// Always returns false, so the host never attaches to an already active
						// document through this call.
						return false;
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// Print the Layout/Sheet to the PubDoc.
				/// </summary>
				/// <param name="pubDoc">The ConvertData object that holds information about how the user wants to create the PDF.</param>
				/// <param name="pSheetName">The Name of the Layout to be printed.</param>
				/// <param name="Silent">Silent is true if the application should be silent (NO MSGBOX Calls)</param>
				/// <returns></returns>
				[DispId(4)]
				public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView) {
						return PlotLayoutToPubDoc( pubDoc, pSheetName,  pJobOptions,  Silent, PlotByView, null);
				}
				
				//-----------------------------------------------------------------------------
				/// <summary>
				/// Print the Layout/Sheet to the PubDoc.
				/// </summary>
				/// <param name="pubDoc">The ConvertData object that holds information about how the user wants to create the PDF.</param>
				/// <param name="pSheetName">The Name of the Layout to be printed.</param>
				/// <param name="Silent">Silent is true if the application should be silent (NO MSGBOX Calls)</param>
				/// <returns></returns>
				[DispId(24)]
				public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw) {
						AddToPubDocResultEnu success = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

						try {

								pbPub.log.Begin("ZenroRel.AcadNativeDoc.PlotLayoutToPubDoc()");
								pbPub.log.Log(null, pSheetName + ", " +Silent );
								
								// The PostScript printer is checked only when the plug-in reports
								// AutoCAD version 2003.
								if(BbPlugin.GetAutocadVersion() == 2003) {
										if(!BbPlugin.HasPostScriptDrivers()) {
												if(!Silent) {
														BbPlugin.MsgBox("MSG_ERR_PS_DRIVER_NOT_FOUND");
												}
												pbPub.log.Err(null, "AcadPlugin.VerifPSPrinter failed!", null);
												return success = AddToPubDocResultEnu.pbAcadPsPrinterDriverNotAvail;
										}
								}

								AcadLayout AcLayout;
								try {
										// A layout that is not Model is forced to paper space with
										// MSpace off, so the plot covers the whole sheet rather
										// than a viewport.
										if (PlotByView==false) {
												if (pSheetName == "" 
														|| pSheetName.ToUpper()==CURRENT_LAYOUT_TAB 
														|| pSheetName.ToUpper()==LAST_ACTIVE_LAYOUT_TAB) {
														// LAST_ACTIVE_LAYOUT_TAB switches to paper space
														// first, so that ActiveLayout.Name on the next line
														// names the paper layout instead of Model.
														if (pSheetName.ToUpper()==LAST_ACTIVE_LAYOUT_TAB) {
																// See which space it was last active in.
																DocObject.ActiveSpace = AcActiveSpace.acPaperSpace;
														}
														 AcLayout = DocObject.Layouts.Item(DocObject.ActiveLayout.Name);
														DocObject.ActiveLayout = AcLayout;
												}
												else {
														AcLayout = DocObject.Layouts.Item(pSheetName);
														DocObject.ActiveLayout = AcLayout;
												}

												// The comparison with "Model" is case-sensitive.
												if (AcLayout.Name != "Model") {
														DocObject.ActiveSpace = AcActiveSpace.acPaperSpace;
														DocObject.MSpace = false;
												}
										}
										else {
												// When plotting by view, pSheetName holds a view
												// name rather than a layout name, and the view is
												// always plotted from the Model layout.
												AcLayout = DocObject.Layouts.Item("Model");
												DocObject.ActiveLayout = AcLayout;
										}

								}
								catch (Exception plerror) {
										pbPub.log.Err(null, null, plerror);
										return success = AddToPubDocResultEnu.pbLayoutNotExist;
								}


								AcadPageSetup pagesetup = (AcadPageSetup)m_oPageSetup;
								// This second setup, from the Default type, is both the fallback
								// for the plot and the snapshot restored in the finally block. The
								// document's page setup is therefore put back after each plot.
								AcadPageSetup modelspace_pagesetup = new AcadPageSetup();

								try {
										if (modelspace_pagesetup.Initialize(this,pbPageSetupTypeEnu.pbNativePageSetup)==false) {
												if(Silent==false) {
														// Use original PSetup?.
														this.BbPlugin.MsgBox("MSG_ERR_MODEL_PAGE_SETUP");
												}
												if (modelspace_pagesetup.IsInitiallized==false) {
														return success = AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
												}
										}

										if (BbPlugin.AcadSetPrefs()==false) {
												if(Silent==false) {
														BbPlugin.MsgBox("MSG_ERR_NOSET_BB_PLOT_FOLDER");
												}
												return success = AddToPubDocResultEnu.pbAcadSetPlotterSearchFolderFailed;
										}
										
										pbPub.log.Log(null, "Use " + pagesetup.PageSetupType.ToString() + " page setup for " + pSheetName);
										// The model-space setup is used whenever the selected
										// setup is uninitialised or has UsePageSetup off.
										if ((pagesetup.IsInitiallized && pagesetup.GetBool("UsePageSetup"))==false) {
												// Work around da QSetup Dialog sets Width and Height to zero problem.
												pagesetup = modelspace_pagesetup;
										}
										
										if (Silent==false
												&& !pagesetup.IsMediaAvailable
												&& !pagesetup.ShowPageSizeSelection(m_oPlugin.Hwnd)) {
												return success = AddToPubDocResultEnu.pbUserCancelled;
										}

										// The output is always sent to the plug-in's own printer
										// configuration, whichever setup was chosen.
										pagesetup.Set("ConfigName",this.BbPlugin.GetMirilixPrinter());

										int ReturnCode = pagesetup.SaveNativePageSetup(BbPlugin.Hwnd,AcLayout,Silent,false,BbPlugin.GetAutocadVersion());
										switch (ReturnCode) {
												case AcadPageSetup.PS_SaveNativePageSetup.USER_CANCELED: {
														return success = AddToPubDocResultEnu.pbUserCancelled;
												}
												case AcadPageSetup.PS_SaveNativePageSetup.NO_PLOTTERS:
												{
														if (Silent==false) {
																this.BbPlugin.MsgBox("MSG_ERR_FAILED_NO_PLOTTERS");     
														}
														return success = AddToPubDocResultEnu.pbAcadSetPlotterFailed;
                                                
												}
												case AcadPageSetup.PS_SaveNativePageSetup.MEDIANAMENOTFOUND:
												{
														// These media errors show a message box even when
														// Silent is true.
														this.BbPlugin.MsgBox("MSG_ERR_MEDIA_NO_EXIST");
														return success = AddToPubDocResultEnu.pbAcadSetMediaFailed;
												}
												case AcadPageSetup.PS_SaveNativePageSetup.MEDIANAMENOTLAYOUT: 
												{
														this.BbPlugin.MsgBox("MSG_ERR_VIEW_NOT_LAYOUT");
														return success = AddToPubDocResultEnu.pbAcadSetMediaFailed;
												}
												case AcadPageSetup.PS_SaveNativePageSetup.MEDIANAMENOTVIEW:
												{
														this.BbPlugin.MsgBox("MSG_ERR_VIEW_NOT_EXIST");
														return success = AddToPubDocResultEnu.pbAcadSetMediaFailed;
												}
												
										}
										if (PlotByView) {
												try {
														AcLayout.ViewToPlot = pSheetName;
														AcLayout.PlotType = AcPlotType.acView;
												}
												catch (System.Exception ViewError) {
														pbPub.log.Err(null, null, ViewError);
														return success = AddToPubDocResultEnu.pbAcadSetMediaFailed;
												}
										}

										double AcPaperWidth, AcPaperHeight;
										AcLayout.GetPaperSize(out AcPaperWidth,out AcPaperHeight);
										
										// Convert paper size from milli-meters to points
										AcPaperWidth  = (AcPaperWidth  / 25.4) * 72.0;
										AcPaperHeight = (AcPaperHeight / 25.4) * 72.0;
										
										string FileName = pubDoc.GetTempPsFileName() + ".ps";
										pbPub.log.Log(null, "Temp File Name : "+ FileName );

										try {
												bool Plotted = false;
												AcadPlot plotter = DocObject.Plot;

												plotter.QuietErrorMode = true;
												Plotted = plotter.PlotToFile(FileName ,null);
												// The regen runs before the plot result is checked,
												// so it happens even when the plot failed.
												AcLayout.Database.Regen(AcRegenType.acAllViewports);

												if (!(Plotted)) {
														return success = AddToPubDocResultEnu.pbRuntimeError;
												}
										
												// Add Meta Data to the Job options
												if (pXw!=null) {
														pXw.WriteStartElement("SheetName");
														// Names are URL-encoded so that any character is
														// safe inside the XML text.
														pXw.WriteString(HttpUtility.UrlEncode(DocObject.ActiveLayout.Name));
														pXw.WriteEndElement();
														pXw.WriteStartElement("SheetView");
														pXw.WriteString(HttpUtility.UrlEncode(DocObject.ActiveLayout.ViewToPlot));
														pXw.WriteEndElement();
														pXw.WriteStartElement("Width");
														// Converts points back to inches for the metadata.
														// Example: 595.3 / 72 ≈ 8.3.
														Double W = AcPaperWidth/72.0;
														pXw.WriteString(W.ToString("0.0", pbPub.NFI));
														pXw.WriteEndElement();
														pXw.WriteStartElement("Height");
														Double H = AcPaperHeight/72.0;
														pXw.WriteString(H.ToString("0.0",pbPub.NFI));
														pXw.WriteEndElement();
												}
										}
										catch (Exception plotfail) {
												pbPub.log.Err(null, null, plotfail);
												return success = AddToPubDocResultEnu.pbRuntimeError;
										}
										
										int result = 0;

										pJobOptions.Height = AcPaperHeight;
										pJobOptions.Width = AcPaperWidth;

										//Copy the pages from the temp file into the output document
										result = pubDoc.AddPage(FileName, pJobOptions, 1);
										if (result != 0) {
												pbPub.log.Err(null, "FAILED TO ADD PS TO PUB DOC = " + result, null);
												if (!Silent) {
														if (BbPlugin.MsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes) {
																pbPub.log.Show("");
														}
												}
												return success = AddToPubDocResultEnu.pbAddPstoPubDocFailed;
										}

										// SetupPageOffsets must succeed before hyperlinks are
										// transferred, because TranslateCoordinates returns false
										// and (0,0) until bTransformSetup is true. bTransformSetup
										// is cleared afterwards so a later page cannot reuse this
										// layout's transform.
										if (SetupPageOffsets()) {
												// I need to tell the pluginManager that a page has been add and the name of the associated
												// layout
												m_oPlugin.OnAddPageStub(pubDoc,AcLayout.Name);

												// Transfer the Attribute from the BLOCKS
												AcadProcessBoxEntites PBE = new AcadProcessBoxEntites(this);
												PBE.process(pubDoc,AcLayout.Block.Name);

												// This reset runs only when SetupPageOffsets
												// succeeded; when it fails, SetupPageOffsets has
												// left bTransformSetup unchanged.
												bTransformSetup = false;
										}
										
										// Look for PDFMarks
										// PDFMarks are on pagesetup2, so I can get PDFMarks from
										// the model space page setup.
										if (pubDoc.AnnotationCount>0 && modelspace_pagesetup.GetInt("PlotType")==(int)PageTypePlotTypeValues.Layout) {
												pubDoc.ClearAnnotations();
												if (!Silent) {
														if (BbPlugin.MsgBox("MSG_ERR_PDFMARKS_NOWRITE")== DialogResult.Cancel) {
																return success = AddToPubDocResultEnu.pbUserCancelled;
														}
												}
												else {
														return success = AddToPubDocResultEnu.pbWarnAcadPlotTypeNotSupportAnnotations;
												}
										}
								}
								catch(Exception plotError) {
										pbPub.log.Err(null, null, plotError);
										return success = AddToPubDocResultEnu.pbRuntimeError;
								}
								finally {
										// Restore postscript driver and version in registry
										pbPub.log.Log(null, "Reset page setup");
										// The finally block runs on every return after the layout
										// was chosen, including user cancels and failures, so the
										// plotter folder and page setup are always reset.
										if (BbPlugin.AcadResetPrefs() == false && Silent == false)
										{
												this.BbPlugin.MsgBox("MSG_ERR_NO_RESET_PLOTTER_FOLDER", DocObject.Application.Preferences.Files.PrinterConfigPath);
										}

										// In Pwp mode the restore step is always silent,
										// overriding the caller's Silent value.
										if (m_oPlugin.PluginMode==epbPluginMode.BATCH)
												Silent = true;
								
										int ResetReturnCode = 0;
										if (modelspace_pagesetup.IsInitiallized) {
												modelspace_pagesetup.Restore();
												ResetReturnCode = modelspace_pagesetup.SaveNativePageSetup(BbPlugin.Hwnd, DocObject.ActiveLayout, Silent, true, BbPlugin.GetAutocadVersion());
										}

										if(ResetReturnCode == AcadPageSetup.PS_SaveNativePageSetup.CANT_CHANGE_ACAD2000) {
												// The message can be switched off for good through
												// the "NoShowAcad2000PlotterMsg" global setting,
												// which is stored as the string "0" or "1".
												if(!Silent && AcadConversionSettings.GetGlobalSetting("NoShowAcad2000PlotterMsg", "0") == "0") {
														if(BbPlugin.MsgBox("MSG_ERR_ACAD2000_PLOTS") == DialogResult.Yes) {
																AcadConversionSettings.SetGlobalSetting("NoShowAcad2000PlotterMsg", "1");
														} else {
																AcadConversionSettings.SetGlobalSetting("NoShowAcad2000PlotterMsg", "0");
														}
												}
										}
								}

								success = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
								return success;
						}
						catch (Exception oops) {
								pbPub.log.Err(null, null, oops);
								return success = AddToPubDocResultEnu.pbRuntimeError;
						}
						finally {
								pbPub.log.End(((int)success)+" : "+success.ToString());
								pbPub.log.Log("","");
						}
				}
				
				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called by Mirilix when the application wants to close the 
				/// active document.
				/// </summary>
				[DispId(5)]
				public override bool CloseDoc(bool pSave) {

						bool success = true;
						try {
								pbPub.log.Begin("ZenroRel.AcadNativeDoc.CloseDoc()");

								if (DocObject!=null) {
										// The close is reported and the document released before
										// the AutoCAD document itself is closed. An exception from
										// Close is logged, and the method returns false.
										OnDocClose();
										DocObject.Close(pSave,Missing.Value);
								}
						}
						catch (Exception ER) {
								pbPub.log.Err(null, null, ER);
								return success = false;
						}
						finally {
								pbPub.log.End(success.ToString());
						}

						return true;
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called by Mirilix to release the Active Native Document.
				/// Since the Active Native Document hold an instance of the Native Application
				/// Ojbect, it must be released also.
				/// </summary>
				[DispId(6)]
				public override bool ReleaseDoc() {
						BbPlugin.RemoveNativeDoc(this);
						return true;
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called by Mirilix to execute a command on the document.
				/// Only the AUDIT command is supported; pArgs "TRUE" fixes the errors found.
				/// </summary>
				[DispId(7)]
				public override bool ExeCmd(string pCmd, string pArgs) {
						try {
								pbPub.log.Begin("ZenroRel.AcadNativeDoc.ExeCmd()");

								// Commands other than AUDIT are ignored and still return true.
								switch (pCmd.ToUpper()) {
										case "AUDIT": {
												pbPub.log.Debug(null, "Audit");
												if (DocObject!=null && pArgs!=null) {
														DocObject.AuditInfo(pArgs.ToUpper()=="TRUE");
												}
												else {
														pbPub.log.Debug(null, "Audit NULL REFERECE");
												}
												break;
										}
								}
						}
						catch (Exception Error) {
								pbPub.log.Err(null, null, Error);
								return false;
						}
						finally {
								pbPub.log.End(null);
						}
						return true;
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called by Mirilix to get the file's native page information.
				/// Used by Rubber Stamp, Export, and Publisher SDK Utility.
				/// Also Can be used to build an Index Sheet.
				/// The NativeDoc Object should store this information in it.  The NativeDoc
				/// Object is deleted after each job.
				/// There will be times that you will have to reopen the document again and again.
				/// This is not too expensive since the doc will probably be cached up the memory
				/// text and thus is quick to open for the most part.
				/// </summary>
				[DispId(8)]
				public override int SheetCount {

						get {
								if ((DocObject!=null) && (DocObject.Layouts!=null)) {
										return DocObject.Layouts.Count;
								}
								return 0;
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called to get the name of the Nth sheet in the 
				/// Doc.
				/// </summary>
				/// <param name="pSheetNum">The sheet index.</param>
				[DispId(9)]
				public override string GetSheetName(int pSheetNum) {
						try {
								foreach(AcadLayout l in DocObject.Layouts) {
												// The sheet number is matched against TabOrder, not
												// the position in the collection. Model is normally
												// tab 0. An unmatched number or any exception gives
												// "".
												if (pSheetNum==l.TabOrder) {
														return l.Name;
												}
										}
						}

						catch (Exception) {
						}
						return "";
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called to get the name of the currently active
				/// Sheet in the Native Application.
				/// </summary>
				[DispId(10)]
				public override string CurrentSheetName {
						get {
								try {
										return DocObject.ActiveLayout.Name;
								}
								catch (Exception Error) {
										pbPub.log.Err( "ZenroRel.AcadNativeDoc.CurrentSheetName","GET",Error);
										return "";
								}
						}
						set {
								try {
										// An empty name or CURRENT_LAYOUT_TAB leaves the active
										// layout unchanged. LAST_ACTIVE_LAYOUT_TAB only switches
										// to paper space.
										if (value==""
												|| value.ToUpper()==CURRENT_LAYOUT_TAB) {
												return;
										}
										else {
												if (value.ToUpper()==LAST_ACTIVE_LAYOUT_TAB) {
														DocObject.ActiveSpace = AcActiveSpace.acPaperSpace;
												}
												else {
														DocObject.ActiveLayout = DocObject.Layouts.Item(value);
												}

										}
								}
								catch (Exception Error) {
										pbPub.log.Err( "ZenroRel.AcadNativeDoc.CurrentSheetName","SET : "+value, Error);
								}
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called to get the Page Type(Space) rather model or paper layout.
				/// </summary>
				[DispId(11)]
				public override string CurrentPageType {
						get {
								switch (DocObject.ActiveSpace) {

										case AcActiveSpace.acPaperSpace:
												return PAPER_SPACE;

										case AcActiveSpace.acModelSpace:
												return MODEL_SPACE;
								}
								// Any space other than paper or model gives "".
								return "";
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called to get a reference to the doc object.
				/// Warning: This method is not called by Mirilix, but is used by the
				/// Mirilix Code when the product is compile under the AcadToolKit.
				/// </summary>
				public AcadDocument AcadDoc {
						get {
								return DocObject;
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// This method is called to get or set the state of an Document.
				/// If the setter is not used by Mirilix
				/// </summary>
				[DispId(13)]
				public override PbWindowStateEnu WindowState {
						get {
								PbWindowStateEnu state = PbWindowStateEnu.pbNorm;   
								if (DocObject!=null) {
										switch (DocObject.WindowState) {
												case AcWindowState.acMax:
												{
														state = PbWindowStateEnu.pbMax;
														break;
												}
												case AcWindowState.acMin:
												{
														state = PbWindowStateEnu.pbMin;
														break;
												}
												case AcWindowState.acNorm:
												{
														state = PbWindowStateEnu.pbNorm;
														break;
												}
										}
								}

								return state;
						}
						set {
								if (DocObject!=null) {
										switch (value) {
												case PbWindowStateEnu.pbMax: {
														DocObject.WindowState = AcWindowState.acMax;
														break;
												}
												case PbWindowStateEnu.pbMin: {
														DocObject.WindowState = AcWindowState.acMin;
														break;
												}
												case PbWindowStateEnu.pbNorm:
												{
														DocObject.WindowState = AcWindowState.acNorm;
														break;
												}
										}
								}
						}
				}

				//-----------------------------------------------------------------------------
				[DispId(14)]
				public override string FullName {
						get {
								return GetTheDocName(DocObject);
						}
				}


				//-----------------------------------------------------------------------------
				[DispId(15)]
				public override string Name {
						get {
								return (DocObject.Name);
						}
				}


				//-----------------------------------------------------------------------------
				[DispId(16)]
				public override bool IsActive {
						get {
								return ((DocObject!=null) && DocObject.Active);
						}
				}

				//-----------------------------------------------------------------------------
				[DispId(17)]
				public override bool Refresh() {
						return Initialize(DocObject);
				}

				#region GetPoint
				[DispId(19)]
				public override bool GetPoint(out double pXpos, out double pYpos) {
						pXpos = 0;
						pYpos = 0;
						try {
								double[] InPoint = new double [3];
								// if in modelspace cant use GetPoint, must switch to paperspace first
								if (DocObject.ActiveLayout.ModelType==false){
										DocObject.MSpace = false; // should get the point based on current space, not always model!
								}
									InPoint = (double[])DocObject.Utility.GetPoint( Missing.Value, "Enter a point: ");
						
									if ((InPoint == null) || (InPoint.Length != 3)) {
											return false;
									}
									pXpos = InPoint[0];
									pYpos = InPoint[1];
						
						}
						catch(Exception Error) {
								pbPub.log.Err( "ZenroRel.AcadNativeDoc.GetPoint()", null, Error);
								return false;
						}
						 return true;
				}
				#endregion

				#region GetRectangle
				[DispId(20)]
				public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2) {
						pX1 = 0;
						pX2 = 0;
						pY1 = 0;
						pY2 = 0;
					try {

						double[] Point1 = new double[3];
						double[] Point2 = new double[3];
						double[] Point1WorldCoords = new double[3];
						double[] Point2WorldCoords = new double[3];

						// if in modelspace cant use GetPoint, must switch to paperspace first
						if (DocObject.ActiveLayout.ModelType==false){
								DocObject.MSpace = false; // should get the point based on current space, not always model!
						}
						 
						Point1WorldCoords = (double[])DocObject.Utility.GetPoint( Missing.Value, "Enter First Corner: ");
						Point2WorldCoords = (double[])DocObject.Utility.GetCorner(Point1WorldCoords, "Enter Other Corner: ");
						Point1 = (double[])DocObject.Utility.TranslateCoordinates( Point1WorldCoords, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
						Point2 = (double[])DocObject.Utility.TranslateCoordinates( Point2WorldCoords, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);

						// The corners are normalised so that (pX1, pY1) is always the lower-left
						// and (pX2, pY2) the upper-right, whichever order the user picked them in.
						if (Point1[0] < Point2[0]) {
								pX1 = Point1[0];
								pX2 = Point2[0];
						}
						else {
								pX2 = Point1[0];
								pX1 = Point2[0];
						}
					
						if (Point1[1] < Point2[1]) {
								pY1 = Point1[1];
								pY2 = Point2[1];
						}
						else {
								pY2 = Point1[1];
								pY1 = Point2[1];
						}

					}
					catch (Exception Error) {
						pbPub.log.Err("ZenroRel.AcadNativeDoc.GetRectangle()", null, Error);
							return false;
					}
						return true;
				}
				#endregion

				#region GetNativeData
				/// <summary>
				/// This method is used by the PWPFileProps Class.  It pulls the preserved meta data from the 
				/// document.
				/// </summary>
				/// <param name="pKey">Key to look for, the BBSI_ is always prefixed to the meta data to prevent
				/// from printing all options when using Dump.</param>
				[DispId(21)]
				public override string[] GetNativeData(string pKey) {

						try {
								if (DocObject!=null) {

										object Type=null;
										object Parms=null;
										string Key = "BBSI_"+pKey;
										ArrayList values = null;

										// Lookups use the "BBSI_" prefix, matching SetNativeData.
										AcadDoc.Dictionaries.GetXData(Key, out Type, out Parms);

										if (Parms!=null) {
												values = new ArrayList((Array)Parms);

												if (values.Count>0) {
														// Element 0 is the 1001 application-name entry,
														// which is dropped so that only the stored strings
														// are returned.
														values.RemoveAt(0);
												}
												return (string[])values.ToArray(typeof(string));
										}
								}
						}
						catch (Exception Error) {
								pbPub.log.Err("ZenroRel.AcadNativeDoc.GetNativeData()", "Failure On Key: " + pKey,Error);
						}

						return null;
				}
				#endregion

				#region SetNativeData
				/// <summary>
				/// This method is used by the PWPFileProps Class.  It stores the preserved meta data in the 
				/// document.
				/// </summary>
				/// <param name="pKey">Key to look for, the BBSI_ is always prefixed to the meta data to prevent
				/// from printing all options when using Dump.</param>
				[DispId(22)]
				public override bool SetNativeData(string pKey, string[] pData) {
						try {
								// Verify that this data is different from the cur
								string[] OldData = GetNativeData(pKey);
								// When the stored values are identical, nothing is written. A null
								// pData throws here and the method returns false.
								if (OldData!=null && OldData.Length==pData.Length) {
										bool Same = true;
										int I=0;
										foreach(string s in pData) {
												if(s!=OldData[I++]) {
														Same = false;
														break;
												}
										}
										if (Same) {
												return true;
										}
								}

								// Each array holds one slot more than the data: slot 0 is the
								// application name and the data follows from slot 1.
								short[] Type = new short[pData.Length+1];
								object[] Parm = new object[pData.Length+1];
								string Key = "BBSI_"+pKey;

								Type[0] = 1001; // Extended data registered application name
								Parm[0] = Key;

								for (int C=0;C<pData.Length;C++) {
										Type[C+1] = 1000; // Extended data ASCII string
										Parm[C+1] = pData[C];
								}

								AcadDoc.Dictionaries.SetXData(Type,Parm);
								return true;


						}
						catch (Exception Error) {
								pbPub.log.Err("ZenroRel.AcadNativeDoc.SetNativeData()", "Failure On Key: " + pKey, Error);
						}

						return false;
				}
				#endregion

				[DispId(23)]
				public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY) {
						// The mapping is page = DCS * scale + offset. Example: with a scale of 0.5
						// and an offset of 28.35, a DCS x of 100 maps to 78.35 points.
						if (this.bTransformSetup) {
								double[] p = new double[3]; // px,py,pz in WCS
								double[] dcs = null; // px, py, pz in DCS
								p[0] = pXpos;
								p[1] = pYpos;
								dcs = (double[])DocObject.Utility.TranslateCoordinates(p, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
								pX = dcs[0]*mGlobalScale + mXOffset;
								pY = dcs[1]*mGlobalScale + mYOffset;
								return true;
						}
						
						pX = 0;
						pY = 0;
						return false;
				}

				bool SetupPageOffsets() {
						try {

								AcadLayout Current = DocObject.ActiveLayout;

								// GLOBAL SCALING
								// PaperWidth and PaperHeight (in acad units--mm or inches depending on PaperUnits)
								// We need to convert these to points for our conversion
								double PaperWidth = 0;
								double PaperHeight = 0;
								Current.GetPaperSize(out PaperWidth, out PaperHeight);

								// The plot will be scaled down from the World coords to scale 
								// representing the pages
								double CustomScaleNumerator = 0.0;
								double CustomScaleDenominator = 0.0;
								double GlobalScale = 1.0; // Actual scale value that says how the world coords translate to page scale
								Current.GetCustomScale(out CustomScaleNumerator, out CustomScaleDenominator);

								// Determin a page scale value based on how mm or inches are represented and the 
								// "numerator : denominator" ratio.
								switch (Current.PaperUnits) {
										case AcPlotPaperUnits.acMillimeters: {
												// Converts drawing units to PostScript points:
												// numerator/denominator paper units per drawing
												// unit, times 72/25.4 points per millimetre.
												// Example: a 1:100 scale in millimetres gives 0.01 *
												// 2.8346 ≈ 0.02835 points per drawing unit. A zero
												// denominator gives Infinity or NaN rather than an
												// exception.
												GlobalScale = (CustomScaleNumerator / CustomScaleDenominator) * (72 / 25.4);
												break;
										}
										case AcPlotPaperUnits.acInches: {
												// At one inch to 72 points, a 1:48 scale in inches
												// gives (1/48) * 72 = 1.5 points per drawing unit.
												GlobalScale = (CustomScaleNumerator / CustomScaleDenominator) * 72;
												break;
										}
										default: {
												GlobalScale = CustomScaleNumerator / CustomScaleDenominator;
												break;
										}
								}





								// GLOBAL OFFSETS
								double[] PlotOrigin = (double[])Current.PlotOrigin;
								// 2.834645669291339 is 72/25.4, the number of points in a
								// millimetre. The plot origin is always treated as millimetres
								// here, whatever PaperUnits is. Example: an origin x of 10 gives
								// an offset of about 28.35 points.
								double GlobalXOffset = PlotOrigin[0] * 2.834645669291339;
								double GlobalYOffset = PlotOrigin[1] * 2.834645669291339;
								object PaperMargins;
								object UnusedPaperMargins;
								Current.GetPaperMargins(out PaperMargins, out UnusedPaperMargins);
								double[] UnusedMargins = null;
								double[] Margins = null;
								UnusedMargins = (double[])UnusedPaperMargins;
								Margins = (double[])PaperMargins;

								// In acad all paper actual measurements are multiplied by (72.0/25.4) == (360/127)
								// to get screen points.  So if the plotter adds .5" of margins what is actually
								// plotted is .5" of the paper plus .5" of margins.
								GlobalXOffset += Margins[0] * 2.834645669291339;
								GlobalYOffset += Margins[1] * 2.834645669291339;


								if (Current.PlotType == AcPlotType.acWindow) {
										double Wx , Wy;
										object objWx , objWy;
										Current.GetWindowToPlot(out objWx,out objWy);
										// The UnusedMargins and Margins arrays are reused here to
										// hold the two window corners. Only the first corner's x
										// and y are read.
										UnusedMargins = (double [])objWx;
										Margins = (double [])objWy;

										Wx=UnusedMargins[0];
										Wy=UnusedMargins[1];

										// Move this axis to specified window lower-left corner
										GlobalXOffset = GlobalXOffset - (Wx * GlobalScale);
										GlobalYOffset = GlobalYOffset - (Wy * GlobalScale);	
								}
								else if (Current.PlotType == AcPlotType.acLimits) {
										double[] TempUCS = (double[])DocObject.Limits;

										double[] UCSExtents = new double[3];
										UCSExtents[0] = TempUCS[0];
										UCSExtents[1] = TempUCS[1];
										UCSExtents[2] = 0;

										double[] DCSExtents = (double[])DocObject.Utility.TranslateCoordinates(
																UCSExtents, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
										GlobalXOffset = GlobalXOffset - (DCSExtents[0]* GlobalScale);
										GlobalYOffset = GlobalYOffset - (DCSExtents[1]* GlobalScale);	
								}
								else if (Current.PlotType == AcPlotType.acView) {
										// We need to get the center point of the view in UCS and then map
										// it to the paper page the other way we get (0,0)...
										double[]  ViewCenter = (double [])DocObject.Views.Item(Current.ViewToPlot).Center;
										double ScreenViewHeight = DocObject.Views.Item(Current.ViewToPlot).Height;
										double ScreenViewWidth = DocObject.Views.Item(Current.ViewToPlot).Width;
										// The view is placed by its lower-left corner: centre
										// minus half the width and height. Example: a centre x of
										// 500 with a width of 200 gives a left edge at 400.
										GlobalXOffset = GlobalXOffset - ((ViewCenter[0] - (ScreenViewWidth/2))* GlobalScale);
										GlobalYOffset = GlobalYOffset - ((ViewCenter[1] - (ScreenViewHeight/2))* GlobalScale);	
								}
								else if (Current.PlotType == AcPlotType.acExtents) {
										// Map the lower-left corner of the drawing extents to the paper page.
										DocObject.Regen(AcRegenType.acAllViewports);
										double[] UCSLowerLeft = (double[])DocObject.GetVariable("EXTMIN");
										double[] UCSUpperRight = (double[])DocObject.GetVariable("EXTMAX");

										// The lower-left corner is translated into display DCS,
										// as for the other plot types. The upper-right corner is
										// computed but never used for the offset.
										double[] DCSLowerLeft = (double[])DocObject.Utility.TranslateCoordinates(
																UCSLowerLeft, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
										double[] DCSUpperRight = (double[])DocObject.Utility.TranslateCoordinates(
																UCSUpperRight, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);

										GlobalXOffset = GlobalXOffset - (DCSLowerLeft[0]* GlobalScale);
										GlobalYOffset = GlobalYOffset - (DCSLowerLeft[1]* GlobalScale);
								}

							

								// Setup the variables that the user will use with these values
								mGlobalScale = GlobalScale;
								mXOffset = GlobalXOffset;
								mYOffset = GlobalYOffset;

								bTransformSetup = true;

								return true;
						}
						catch (System.Exception Error) {
								pbPub.log.Err( "ZenroRel.AcadNativeDoc.SetupPageOffsets()", null, Error);
								return false;
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// The plugin that owns this NativeDoc.
				/// </summary>
				internal AcadPlugin AcPlugin {
						get {
								return BbPlugin;
						}
				}

				//-----------------------------------------------------------------------------
				/// <summary>
				/// Walks the entities of a layout block and transfers their hyperlinks and
				/// block attributes to the PubDoc.
				/// </summary>
				private class AcadProcessBoxEntites {

						bool TransferTextHlinks;
						bool TransferDrawingHlinks;
						bool TransferBlockHlinks;
						bool TransferVPortHlinks;
						bool TransferAttributes;
						int EntityCount;
						AcadNativeDoc NativeDoc;
						Hashtable BlockCounters;
						PubDoc Pub = null;

						//-----------------------------------------------------------------------------
						internal AcadProcessBoxEntites(AcadNativeDoc pAdoc) {
								NativeDoc = pAdoc;
								TransferTextHlinks = NativeDoc.BbPlugin.GlobalConversionSettings.GetBool("TransferTextHlinks");
								TransferDrawingHlinks = NativeDoc.BbPlugin.GlobalConversionSettings.GetBool("TransferDrawingHlinks");
								TransferBlockHlinks = NativeDoc.BbPlugin.GlobalConversionSettings.GetBool("TransferBlockHlinks");
								TransferVPortHlinks = NativeDoc.BbPlugin.GlobalConversionSettings.GetBool("TransferVPortHlinks");
								TransferAttributes = NativeDoc.BbPlugin.GlobalConversionSettings.GetBool("TransferAttributes");
								Pub = null;
								BlockCounters = new Hashtable();
						}

						//-----------------------------------------------------------------------------
						/// <summary>
						/// Process all the entities of the named block.
						/// </summary>
						public void process(PubDoc pubDoc, string pBlockName) {
								Pub = pubDoc;
								EntityCount = 0;
								try {
										pbPub.log.Begin("ZenroRel.AcadNativeDoc.PBE.process()");
										pbPub.log.Debug(null, "Start Processing Attributes");

										// When every transfer option is off, the block walk is
										// skipped entirely and EntityCount stays 0.
										if (TransferTextHlinks || TransferDrawingHlinks || TransferBlockHlinks || TransferVPortHlinks || TransferAttributes) {
												ProcessBlock(pBlockName);
										}

										pbPub.log.Debug(null, "End Processing Attributes : " + EntityCount);
								}
								catch (Exception Error) {
										pbPub.log.Err(null, null, Error);
								}
								finally {
										pbPub.log.End(null);
								}
						}

						//-----------------------------------------------------------------------------
						void ProcessBlock(string pBlockName) {
								// Throws if the named block does not exist. A top-level failure is
								// logged by process(), and a nested one by the try around the
								// recursive call in ProcessAttributes.
								AcadBlock Block = NativeDoc.DocObject.Blocks.Item(pBlockName);
								foreach (AcadEntity Entity in Block) {
										EntityCount++;
										ProcessHLinks(Entity);
										ProcessAttributes(Entity);
								}
						}

						//-----------------------------------------------------------------------------
						void ProcessHLinks(AcadEntity pEntity) {
								try {
										if (pEntity!=null && pEntity.Hyperlinks!=null && pEntity.Hyperlinks.Count>0) {
												string ObjName = pEntity.ObjectName;
												// TransferDrawingHlinks covers every entity type not
												// named in the other three tests. Each entity
												// therefore matches at most one of the four
												// categories.
												if ((TransferBlockHlinks && ObjName=="AcDbBlockReference")
														|| (TransferVPortHlinks && ObjName=="AcDbViewport")
														|| (TransferTextHlinks && (ObjName=="AcDbText" || ObjName=="AcDbMText"))
														|| (TransferDrawingHlinks && ObjName!="AcDbBlockReference" && ObjName!="AcDbViewport" && ObjName!="AcDbText" && ObjName!="AcDbMText")) {
														double X1, Y1, X2, Y2;
														object MinPoint, MaxPoint;
														pEntity.GetBoundingBox(out MinPoint, out MaxPoint);
														double[] Min = (double[])MinPoint;
														double[] Max = (double[])MaxPoint;
														// The return value is ignored. When the transform is
														// not set up, both corners come back as (0,0) and a
														// zero-size link is still added.
														NativeDoc.TranslateCoordinates(Min[0], Min[1], out X1, out Y1);
														NativeDoc.TranslateCoordinates(Max[0], Max[1], out X2, out Y2);
														// Only the first hyperlink of an entity is
														// transferred.
														string URL = pEntity.Hyperlinks.Item(0).URL;
														Pub.AddHyperLink(0, X1, Y1, X2, Y2, URL);
														pbPub.log.Log("ZenroRel.AcadNativeDoc.PBE.ProcessHLinks()",
																"'" + URL + "', [" + X1.ToString("0.00") + " " + Y1.ToString("0.00") + " " + X2.ToString("0.00") + " " + Y2.ToString("0.00") + "]");
												}
										}
								}
								catch (Exception Error) {
										pbPub.log.Err("ZenroRel.AcadNativeDoc.PBE.ProcessHLinks()", null, Error);
								}
						}

						//-----------------------------------------------------------------------------
						void ProcessAttributes(AcadEntity pEntity) {
								try {
										string ObjName = pEntity.ObjectName;
										if (ObjName=="AcDbBlockReference") {
												AcadBlockReference BlockRef = (AcadBlockReference)pEntity;
												try {
														if (TransferAttributes && BlockRef.HasAttributes) {
																// Counters are keyed by the raw block name, but the
																// key text uses the cleaned name. Two raw names that
																// clean to the same text therefore share a key
																// prefix while keeping separate counters.
																BlockCounter Counter = (BlockCounter)BlockCounters[BlockRef.Name];
																if (Counter!=null) {
																		Counter.Count++;
																}
																else {
																		Counter = new BlockCounter(BlockRef.Name);
																		BlockCounters[BlockRef.Name] = Counter;
																}

																object[] Attributes = (object[])BlockRef.GetAttributes();
																string Key;
																foreach (AcadAttributeReference Attribute in Attributes) {
																		if (Attribute.TextString!="") {
																				// The key has the form "<block>_<insert
																				// number>/<tag>", for example
																				// "TitleBlock_2/SHEETNO". Attributes with an empty
																				// TextString are skipped.
																				Key = Counter.Name + "_" + Counter.Count + "/" + BlockCounter.CleanName(Attribute.TagString);
																				Pub.AddCustomInfo(Key, Attribute.TextString);
																		}
																}

																Attributes = (object[])BlockRef.GetConstantAttributes();
																foreach (AcadAttributeReference Attribute in Attributes) {
																		if (Attribute.TextString!="") {
																				Key = Counter.Name + "_" + Counter.Count + "/" + BlockCounter.CleanName(Attribute.TagString);
																				Pub.AddCustomInfo(Key, Attribute.TextString);
																		}
																}
														}
												}
												catch (Exception Error) {
														pbPub.log.Err("ZenroRel.AcadNativeDoc.PBE.processArrtibutes()", null, Error);
												}

												try {
														// Recurses into the block definition of every block
														// reference, so nested blocks contribute their
														// hyperlinks and attributes too. No set of visited
														// blocks is kept, so the recursion depth follows the
														// nesting depth. Each insert walks its definition
														// again, so a block inserted N times is processed N
														// times.
														ProcessBlock(BlockRef.Name);
												}
												catch (Exception Error) {
														pbPub.log.Err("ZenroRel.AcadNativeDoc.PBE.processArrtibutes()", null, Error);
												}
										}
								}
								catch (Exception Error) {
										pbPub.log.Err("ZenroRel.AcadNativeDoc.PBE.processArrtibutes()", null, Error);
								}
						}

						//-----------------------------------------------------------------------------
						/// <summary>
						/// Counts the inserts of a block to give each its own attribute keys.
						/// </summary>
						public class BlockCounter {
								public string Name;
								public int Count;

								public BlockCounter(string pBlockName) {
										// The first insert of a block is numbered 1. Later inserts
										// of the same block increment the count, so their keys run
										// "Name_1", "Name_2" and so on.
										Count = 1;
										Name = CleanName(pBlockName);
								}

								/// <summary>
								/// Replaces characters that are not letters or digits so the name can be used as a key.
								/// </summary>
								public static string CleanName(string pName) {
										// Rewrites the name in place and keeps its length until
										// the final Trim. Leading '_', '-' and other
										// non-alphanumeric characters become spaces and are
										// trimmed away. After the first letter or digit, '_' and
										// '-' are kept and other characters become '-'. Example:
										// "__A B" gives "A-B".
										char[] Chars = pName.ToCharArray();
										int Length = Chars.Length;
										bool Leading = true;
										for (int I = 0; I < Length; I++) {
												// The cast to byte keeps only the low 8 bits of each
												// char, so a character outside that range is tested
												// by those bits alone.
												byte C = (byte)Chars[I];
												if (C == '_' || C == '-') {
														if (Leading) {
																Chars[I] = ' ';
														}
												}
												else {
														// A non-alphanumeric character in the last position
														// becomes a space and ends the loop, so the Trim
														// drops it. Example: "Door#" gives "Door".
														if (C < '0' || (C > '9' && C < 'A') || (C > 'Z' && C < 'a') || C > 'z') {
																if (I != Length - 1) {
																		if (Leading) {
																				Chars[I] = ' ';
																				continue;
																		}
																		Chars[I] = '-';
																		continue;
																}
																Chars[I] = ' ';
																break;
														}
														Leading = false;
												}
										}
										return new string(Chars).Trim();
								}
						}
				}
		}
}
