/*
 * Connects the PDF publishing host to a running AutoCAD instance through its COM automation
 * interface. Initialize binds to AutoCAD or starts it, then forwards AutoCAD's open and save
 * events to the host stubs. ConvertToPDF checks the active drawing, works out and tests the output
 * file name, plots the layouts or views chosen by WhatToPlot into one PubDoc, and saves it as a
 * PDF. Around each run the BackgroundPlot variable is saved in m_nBackgroundPlot, set to 0 and put
 * back; -1 means there is nothing to restore. AcadSetPrefs and AcadResetPrefs work as a pair: the
 * first records AutoCAD's profile and printer configuration path in a per-version user registry
 * key and points that path at the plugin's PC3 folder, and the second restores and clears what was
 * recorded.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using AutoCAD;
using Mirilix;
using Mirilix.SDK;
using static Mirilix.SDK.PushbuttonPub;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using System.Xml;

namespace Mirilix.ZenroRel
{
  /// <summary>
  /// m_oNativeDocs, m_oNativeApp, m_oSubActiveDoc and m_oGlobalConversionSettings are inherited
  /// from APlugin; the host calls the members marked with DispId.
  /// </summary>
  public class AcadPlugin : APlugin
  {
    /// <summary>
    /// Under HKLM this key holds the install values HelpFile, InstallFolder and SettingsFolder;
    /// under HKCU it holds the PC3Path override and, with the version path appended, the saved
    /// printer settings.
    /// </summary>
    public const string          APP_REG_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
    public const string          PBPDF_REG_KEY = "Software\\Mirilix Software\\Pushbutton PDF";
    
    private AcadApplication      m_oAcadApp;   // acad application
    /// <summary>
    /// Static, so all instances share one message box and each constructor call replaces it; both
    /// MsgBox overloads depend on it being set.
    /// </summary>
    private static BBMsgBox           s_oMsgBox = null;
    /// <summary>
    /// Saved BackgroundPlot value, or -1 when no value was read and nothing should be restored.
    /// </summary>
    private short                m_nBackgroundPlot;
    
    /// <summary>
    /// Shows the resource message pErrorId, owned by the window in Hwnd, with one empty
    /// substitution parameter.
    /// </summary>
    public DialogResult MsgBox(string pErrorId)
    {
      return s_oMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId, new string[] { "" });
    }

    /// <summary>
    /// Substitutes pParam, such as a file name or an extension, into the message.
    /// </summary>
    public DialogResult MsgBox(string pErrorId, string pParam)
    {
      return s_oMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId, new string[] { pParam });
    }

    /// <summary>
    /// Opens the log and builds the shared message box; an absent install key gives an empty help
    /// path rather than an error.
    /// </summary>
    public AcadPlugin() : base()
    {
      m_nBackgroundPlot = 0;
      log.Open("PbPdfAcad16.log", "AutoCAD 16 v" + GetVersion() +
        " dll:" + Version(), PushbuttonPub.GetSerialNumber(102));
      s_oMsgBox = new BBMsgBox("Mirilix.ZenroRel.AcadResource", Assembly.GetExecutingAssembly(),
        GetHelpFile(), "Mirilix Pushbutton Plus", log);
    }

    /// <summary>
    /// Reports the active document as opened with no name check; any failure, including a failed
    /// document lookup, is logged and swallowed.
    /// </summary>
    internal void OnDocOpenX()
    {
      try
      {
        // onDocOpen post event only applies to STD versions
        ANativeDoc d = GetActiveDoc();
        
        OnDocOpenStub(d.FullName);
      }
      catch (Exception e)
      {
        log.Err("ZenroRel.AcadPlugin.OnDocOpenX", null, e);
      }
    }
    
    /// <summary>
    /// Receives AutoCAD's EndOpen notification and forwards it only when the active document's full
    /// name equals pName, so an open event for a document that is not active is ignored.
    /// </summary>
    internal void OnDocOpenX(string pName)
    {
      try
      {
        // onDocOpen post event only applies to non STD versions
        ANativeDoc d = GetActiveDoc(); 
        if(d.FullName == pName)
        {
          OnDocOpenStub(pName);
        }
      }
      catch (Exception e)
      {
        log.Err("ZenroRel.AcadPlugin.OnDocOpenX", null, e);
      }
    }

    /// <summary>
    /// Receives EndSave and passes the name to the host stub with no check and no exception
    /// handling.
    /// </summary>
    internal void OnDocSaveX(string pName)
    {
      OnDocSaveStub(pName);
    }

    [DispId(1)]
    public override bool Initialize(object pNativeApp)
    {
      bool result = true;

      try
      {
        log.Begin("ZenroRel.AcadPlugin.Initialize()");

        m_oGlobalConversionSettings = new AcadConversionSettings();

        // Without an application (CreateNativeApp) the add-in starts AutoCAD, and QuitApp quits it.
        m_oNativeApp = pNativeApp != null ? pNativeApp : new AcadApplication();
        m_oAcadApp = (AcadApplication)m_oNativeApp;
        m_oNativeDocs.Clear();

        // AutoCAD's open and save events reach the host through OnDocOpenX/OnDocSaveX.
        m_oAcadApp.EndOpen += new _DAcadApplicationEvents_EndOpenEventHandler(OnDocOpenX);
        m_oAcadApp.EndSave += new _DAcadApplicationEvents_EndSaveEventHandler(OnDocSaveX);
      }
      catch(Exception e)
      {
        log.Err(null, null, e);
        result = false;
      }
      finally
      {
        log.End(result.ToString());
      }

      return result;
    }

    [DispId(2)]
    public override bool InitializeNoApp()
    {
      bool result = true;

      try
      {
        log.Begin("ZenroRel.AcadPlugin.InitializeNoApp()");

        m_oGlobalConversionSettings = new AcadConversionSettings();

        m_oAcadApp = null;
        m_oNativeDocs.Clear();
      }
      finally
      {
        log.End(result.ToString());
      }

      return true;
    }

    [DispId(3)]
    public override bool ConvertToPDF(int pHwnd, int pRegCode)
    {
      bool pOpenInViewer = m_oGlobalConversionSettings.GetBool("OpenInViewer");
      bool pPromtFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");
      bool pDeletePsFile = m_oGlobalConversionSettings.GetBool("DeleteTargetPs");

      return ConvertToPDF(pHwnd, pRegCode, null, null,
        pPromtFileName, pOpenInViewer, pDeletePsFile);
    }

    [DispId(19)]
    public override bool ConvertToPDF(int pHwnd, int pRegCode, XmlTextWriter pXw, string pOutputPath, 
      bool pPromtFileName, bool pOpenInViewer, bool pDeletePsFile)
    {
      bool result = false;

      try
      {
        log.Log("","");
        log.Begin("ZenroRel.AcadPlugin.ConvertToPDF");

        if(PushbuttonPub.ShowRegister(pHwnd, pRegCode)) // only drawing up to here will show registration
        {  
          log.Log(null,"------------------------------");
          log.Log(null,"-- Begin PDF Creation       --");
          log.Log(null,"------------------------------");

          base.Hwnd = (IntPtr)pHwnd;
          
          // Resetting the sentinel keeps a value saved by an earlier run from being restored if
          // reading BackgroundPlot fails below.
          m_nBackgroundPlot = -1;

          if(ValidateActiveDoc())
          {
            // this handles the case where the EXE was just opened
            AcadNativeDoc       lDoc = (AcadNativeDoc)GetActiveDoc();
            AcadDocument        lActiveDoc = lDoc.AcadDoc;

            // set background plotting off before plot.
            try
            {
              // The old value is stored before zeroing so it can be put back after saving; errors
              // are ignored, and if the read fails the sentinel stays -1.
              m_nBackgroundPlot = (short)lActiveDoc.GetVariable("BackgroundPlot");
              short value = 0;
              lActiveDoc.SetVariable("BackgroundPlot", value);
            }
            catch
            {
            }

            // file name prompt
            PubDoc lPubDoc = new PubDoc();

            // Mode 2 plots named views, so a drawing with no views is rejected before any output
            // path is chosen.
            if(m_oGlobalConversionSettings.GetInt("WhatToPlot") == 2 && lActiveDoc.Views.Count == 0)
            {
              log.Err(null, "Can not plot all views, Active Document view count is zero.", null);
              MsgBox("MSG_ERR_PLOT_ALL_VIEWS_FAILED");
              return false;
            }
                
            string lAppendLayoutName = "";
            // The sheet name is appended only when plotting the current layout alone, and
            // backslashes become underscores so it adds no folder level: C:\dwg\plan.dwg with
            // sheet A\1 gives C:\dwg\plan-A_1.pdf.
            if (m_oGlobalConversionSettings.GetInt("WhatToPlot") == 0 &&
              m_oGlobalConversionSettings.GetBool("AppendLayoutName"))
            {
              lAppendLayoutName = "-" + lDoc.CurrentSheetName.Replace('\\','_');
            }

            string lDocFullName = ((lDoc == null) ? "" : lDoc.FullName);

            string lPdfFileName = Path.GetDirectoryName(lDocFullName) + "\\" +
              Path.GetFileNameWithoutExtension(lDocFullName) + lAppendLayoutName + ".pdf";

            // An explicit output folder takes priority over the remembered LastPDFFolder, and both
            // keep only the file name: with D:\out the example becomes D:\out\plan-A_1.pdf.
            if(pOutputPath != null && pOutputPath.Length > 0)
            {
              lPdfFileName = pOutputPath + "\\" + Path.GetFileNameWithoutExtension(lPdfFileName) + ".pdf"; 
            }
            else if(m_oGlobalConversionSettings.GetBool("UseLastPDFFolder"))
            {
              string lLastPDFFolder = m_oGlobalConversionSettings.GetString("LastPDFFolder");

              if(lLastPDFFolder.Length > 0)
              {
                lPdfFileName = lLastPDFFolder + "\\" + Path.GetFileNameWithoutExtension(lPdfFileName) + ".pdf"; 
              }
            }

            // Each PlotLayoutToPubDoc call below receives its own Copy of this snapshot.
            JobOpts lJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();

            if(lDocFullName == "")
            {
              log.Err(null, "File name could not be found!", null);
              return false;
            }

            // A drawing name with no folder forces the Save As prompt; settings are reloaded from
            // storage after the dialog closes.
            if (pPromtFileName || Path.GetDirectoryName(lDocFullName).Length == 0)
            {
              lPdfFileName = lPubDoc.ShowSaveAs(lActiveDoc.HWND, lPdfFileName,
                m_oGlobalConversionSettings.AppName, lJobOpts);

              m_oGlobalConversionSettings.Reload();
            }
            else
            {
              // this is here for the case when the user has write protected
              // the drawing directory so that the user has to enter the 
              // new pdf file name
              while(true)
              {
                try
                {
                  // if this throws then just continue and prompt for the file name;
                  // an existing PDF is opened without truncating and is kept
                  FileInfo pf = new FileInfo(lPdfFileName);
                  // The probe opens an existing PDF for writing without truncating it, or creates
                  // a new file and deletes it again. If either throws, the user is asked; Cancel
                  // aborts and any other answer retries the same path.
                  bool lExists = pf.Exists;
                  FileStream pfs = lExists ? pf.OpenWrite() : pf.Create();
                  pfs.Close();
                  if (!lExists) File.Delete(lPdfFileName);
                  break;
                }
                catch(Exception e)
                {
                  if(MsgBox("MSG_ERR_FILE_ACCESS_ERROR", lPdfFileName) == DialogResult.Cancel)
                  {
                    log.Err(null, "File name was locked!", e);
                    return false;
                  }
                }
              }
            }            

            // An empty name from the prompt ends the run before anything is plotted.
            if(lPdfFileName == "")
            {
              log.Err(null, "File name was blank!", null);
              return false;
            }

            OnSaveAsBeginStub(lPdfFileName);

            log.Log(null, "PLUGIN STARTING PDF FILE: " + lPdfFileName);

            // save active layout
            AcadLayout lActiveLayout = lActiveDoc.ActiveLayout;

            // The layout saved just above is restored after plotting, because plotting changes it;
            // lPlotAll is true only in views mode and goes to every plot call.
            bool lPlotAll = (m_oGlobalConversionSettings.GetInt("WhatToPlot") == 2);

            long lFilePages = 0;
            
            // Every name is plotted into the same PubDoc in list order, and the first negative
            // page count ends the whole conversion with false.
            ArrayList lLayList = GetPlotList(lActiveDoc);
            foreach(string lName in lLayList)
            {
              // inside the following PlotLayoutToPubDoc call the layout changes.....
              if (pXw != null)
              {
                pXw.WriteStartElement("DrawingInfo");
                // Write name
                pXw.WriteStartElement("FileName");
                pXw.WriteString(System.Web.HttpUtility.UrlEncode(Path.GetFileName(lPdfFileName)));
                pXw.WriteEndElement();
              }

              lFilePages = (long)lDoc.PlotLayoutToPubDoc(lPubDoc, lName, lJobOpts.Copy(), false, lPlotAll, pXw);

              if(pXw != null)
              {
                pXw.WriteEndElement();
              }

              if (lFilePages < 0)
              {
                log.Err(null, "PlotLayoutToPubDoc failed returning " + lFilePages.ToString(), null);
                return false;
              }
            }

            // restore active layout
            if (lActiveDoc.ActiveLayout.Name != lActiveLayout.Name)
            {
              // The layout is assigned only when its name differs, which leaves the drawing
              // untouched when the original is still active.
              lActiveDoc.ActiveLayout = lActiveLayout;
            }
            
            // LOGINNAME is optional: if it cannot be read, the author stays empty and the run
            // continues.
            string lLoginName = "";
            try
            {
              lLoginName = (string)lActiveDoc.GetVariable("LOGINNAME");
            }
            catch (Exception e)
            {
              log.Err(null, "Error Accessing LoginName!", e);
            }
            lPubDoc.SetDocInfo(lDocFullName, lLoginName, DateTime.Now, DateTime.Now);

            lPubDoc.AddCustomInfo("Creator", "Mirilix Pushbutton Plus " + Version());

            if (m_oGlobalConversionSettings.GetBool("LineMergeOn"))
            {
              string lBlendMode = m_oGlobalConversionSettings.GetString("LineMergeBlendMode");
              string lAlpha = m_oGlobalConversionSettings.GetString("LineMergeAlpha");
              
              try
              {
                String t = double.Parse(lAlpha, PushbuttonPub.NFI).ToString();
              }
              catch(Exception e)
              {
              }
            }

            // Lets the host see the filled PubDoc before it is written.
            OnSaveAsNotifyStub(lPubDoc);
            pbSaveAsResultEnu lResult = lPubDoc.SaveAs(lActiveDoc.HWND,
              pRegCode, lPdfFileName, m_oGlobalConversionSettings.AppName);

            // UserCancel shows no message and leaves result false. ViewerNotInstalled is checked
            // before the general negative-code branch so it gets its own message, and only
            // non-negative results count as success.
            if(lResult != pbSaveAsResultEnu.UserCancel)  
            {
              if(lResult == pbSaveAsResultEnu.ViewerNotInstalled)
              {
                log.Err(null, "ERROR: READER NOT INSTALLED", null);
                MsgBox("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(lPdfFileName));
              }
              else if(((int)lResult) < 0)
              {                  
                log.Err(null, "ERROR SAVING PDF FILE: " + ((int)lResult).ToString() +
                  " : " + lResult.ToString() + ", " + lPubDoc.ConverterErrorDescription, null);

                // Answering Yes opens the log for the user.
                if(MsgBox("MSG_ERR_UNKNOWN_ERROR") ==  DialogResult.Yes)
                {
                  log.Show("");
                }
              }
              else 
              {
                OnSaveAsEndStub(lPdfFileName);

                // Storing the folder lets UseLastPDFFolder offer it on the next run.
                m_oGlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(lPdfFileName));

                log.Log(null, "PDF FILE SAVED");
                result = true;
              }
            }

            // Runs for every save outcome, regenerating all viewports before BackgroundPlot is
            // restored.
            lActiveDoc.Regen(AcRegenType.acAllViewports);

            try
            {
              // dont bring it back if it was not there
              if(m_nBackgroundPlot != -1)
              {
                lActiveDoc.SetVariable("BackgroundPlot", m_nBackgroundPlot);
              }
            }
            catch
            {
            }
          }
        }
      }
      catch(Exception e)
      {
        // Any exception gives false, and the finally block still writes the end banner.
        log.Err(null, null, e);
        return false;
      }
      finally
      {
        log.Log(null,"------------------------------");
        log.Log(null,"-- End PDF Creation         --");
        log.Log(null,"------------------------------");
        log.End();
        log.Log("", "");
      }

      return result;
    }

    [DispId(4)]
    public override string Version()
    {
      string sVersion = "No Version";
      try
      {
        Assembly assembly = Assembly.GetExecutingAssembly();
        sVersion = assembly.GetName().Version.ToString();
      }
      catch(Exception e)
      {
      }

      return sVersion;
    }
    
    [DispId(5)]
    public override void QuitApp()
    {
      try
      {
        log.Begin("ZenroRel.AcadPlugin.QuitApp");

        if (m_oAcadApp != null)
        {
          try
          {
            // close all docs that wern't closed
            ArrayList lCopy = new ArrayList(m_oNativeDocs);
            // The loop walks a copy, so it is not broken if closing changes m_oNativeDocs, for
            // example through RemoveNativeDoc.
            foreach(AcadNativeDoc d in lCopy)
            {
              d.CloseDoc(false);
            }
          }
          catch(Exception e)
          {
            log.Err(null, null, e);
          }

          m_oAcadApp.Quit(); 
        }
      }
      catch(Exception e)
      {
        log.Err(null, null, e);
      }
      finally
      {
        log.End();
      }
    }
    
    protected override ANativeDoc CreateNativeDoc()
    {
      return new AcadNativeDoc(this);      
    }
    
    [DispId(9)]
    public override ANativeDoc GetActiveDoc()
    {
      if(m_oSubActiveDoc != null)
      {
        return m_oSubActiveDoc;
      }

      ANativeDoc d = null;
      AcadDocument doc = m_oAcadApp.ActiveDocument;
      if (doc != null)
      {
        String name = AcadNativeDoc.GetTheDocName(doc);
        d = GetDocByName(name); 

        if(d == null)
        {   
          if(AcadNativeDoc.InternalActiveAcadNativeDoc != null)
          {
            d = AcadNativeDoc.InternalActiveAcadNativeDoc;
            AcadNativeDoc.InternalActiveAcadNativeDoc = null;
          }
          else
          {
            d = CreateNativeDoc();
          }
      
          d.Initialize(doc);
          m_oNativeDocs.Insert(0, d); // add at front        
        }    
      }

      return d;
    }

    [DispId(15)]
    public override String GetHelpFile()
    {
      String helpFile = "";
      String keyName = AcadPlugin.APP_REG_KEY;
      RegistryKey oKey = Registry.LocalMachine.OpenSubKey(keyName);
      if(oKey != null)
      {
        helpFile = (string)oKey.GetValue("HelpFile");
        oKey.Close();
      }                   
      return helpFile;
    }

    [DispId(16)]
    public override bool SetBatchEnabled()
    { 
      try
      {
        // this handles the case where the EXE was just opened
        AcadNativeDoc       lDoc = (AcadNativeDoc)GetActiveDoc();
        AcadDocument        lActiveDoc = lDoc.AcadDoc;

        // set background plotting off before plot.
        m_nBackgroundPlot = -1;
        // If this read throws, the -1 set just before stays, and ResetBatchEnabled then skips the
        // restore.
        m_nBackgroundPlot = (short)lActiveDoc.GetVariable("BackgroundPlot");
        short value = 0;
        lActiveDoc.SetVariable("BackgroundPlot", value);
      }
      catch
      {
      }

      if(!m_oAcadApp.Preferences.System.SingleDocumentMode) // SDI true error false 
      {
        return true;
      }

      // if SDI do this
      if(MsgBox("MSG_ERR_SDI_PROBLEM") == DialogResult.OK)
      {
        try
        {
          m_oAcadApp.Preferences.System.SingleDocumentMode = false;
        }
        catch
        {
        }
            
        if(m_oAcadApp.Preferences.System.SingleDocumentMode)
        {
          MsgBox("MSG_ERR_SDI_SWITCH_FAILED");        
        }
      }

      return !m_oAcadApp.Preferences.System.SingleDocumentMode;
    }

    [DispId(17)]
    public override bool ResetBatchEnabled()
    {
      try
      {
        // this handles the case where the EXE was just opened
        if(m_nBackgroundPlot != -1)
        {
          AcadNativeDoc       lDoc = (AcadNativeDoc)GetActiveDoc();
          AcadDocument        lActiveDoc = lDoc.AcadDoc;

          // restore background plotting
          lActiveDoc.SetVariable("BackgroundPlot", m_nBackgroundPlot);
        }
      }
      catch
      {
      }

      return true;
    }

    internal void RemoveNativeDoc(AcadNativeDoc pDoc)
    {
      m_oNativeDocs.Remove(pDoc);
    }

    private bool ValidateActiveDoc()
    {      
      bool result = true; 

      try
      {
        log.Begin("ZenroRel.AcadPlugin.ValidateActiveDoc()");
                                                            
        if (m_oNativeApp == null || m_oAcadApp == null)
        {
          log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX Application object.", null);
          return false;
        }

        AcadNativeDoc       lDoc = (AcadNativeDoc)GetActiveDoc();
        if (lDoc == null || lDoc.AcadDoc == null)
        {
          log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX ActiveDrawing object.", null);
          return false;
        }

        AcadLayout           lActiveLayout = lDoc.AcadDoc.ActiveLayout;
        if (lActiveLayout == null)
        {
          log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX ActiveLayout object.", null);
          return false;
        }
      }
      catch(Exception e)
      {
        log.Err("ZenroRel.AcadPlugin.ValidateActiveDoc()", null, e);
        result = false;  
      }
      finally
      {
        log.End(result.ToString());
      }

      return result;
    }

    private ArrayList GetPlotList(AcadDocument pDoc)
    {
      ArrayList list = new ArrayList();

      int whatToDo = m_oGlobalConversionSettings.GetInt("WhatToPlot");
      if(whatToDo == 0)
      {
        list.Add(pDoc.ActiveLayout.Name);
      }
      else if(whatToDo == 1)
      {
        bool includeModel = m_oGlobalConversionSettings.GetBool("IncludeModel");
        // Tab 0 is the model tab. Without IncludeModel the array is one slot shorter and each
        // paper layout moves down one: Model, L1 and L2 at tabs 0, 1 and 2 give [L1, L2]. With
        // IncludeModel they give [Model, L1, L2].
        string[] layoutNames = new string[pDoc.Layouts.Count  + (includeModel ? 0 : -1)];

        foreach(AcadLayout lay in pDoc.Layouts)
        {
          int tabOrder = lay.TabOrder;
          if(tabOrder != 0 || includeModel)
          {
            layoutNames[tabOrder + (includeModel ? 0 : -1)] = lay.Name;
          }
        }

        list.AddRange(layoutNames);
      }
      else if(whatToDo == 2)
      {
        foreach(AcadView v in pDoc.Views)
        {
          list.Add(v.Name);
        }
      }

      return list;
    }

    internal bool HasPostScriptDrivers()
    {
      string[] lPathList;
      lPathList = m_oAcadApp.Preferences.Files.DriversPath.Split(new char[1]{';'});   

      foreach(string lPath in lPathList)
      {
        if(File.Exists(lPath + @"\ps6.hdi") || 
           File.Exists(lPath + @"\ps7.hdi") || 
           File.Exists(lPath + @"\ps8.hdi"))
        {
          return true;
        }        
      }

      return false;
    }
    /// <summary>
    /// -1 marks the cache as empty; being static, it keeps the value read through the first
    /// instance that asks.
    /// </summary>
    private static double s_dAutocadVersion = -1.0;
    /// <summary>
    /// Keeps the digits and turns only the first punctuation mark into the current culture's
    /// decimal separator, dropping letters, spaces and later punctuation. For example, 16.1a (x)
    /// gives 16.1 and 16.1.2 gives 16.12.
    /// </summary>
    public double GetAutocadVersion()
    {
      // This method gets called a lot and does not change
      // so we'll cache it the first time
      if (s_dAutocadVersion == -1.0)
      {
        string lVer = m_oAcadApp.Version;
        StringBuilder lFilter = new StringBuilder();

        log.Log("ZenroRel.AcadPlugin.GetAutocadVersion()", "AutoCAD Version Number : " + lVer);
  
        bool lFirstDot = true;
        foreach(char c in lVer)
        {
          if (Char.IsDigit(c))
            lFilter.Append(c);
          else if (Char.IsPunctuation(c))
          {
            if (lFirstDot)
            {
	            // Uses the same culture as the Double.Parse call below, so the separator is read
	            // correctly.
	            lFilter.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
	            lFirstDot = false;
            }
          }
        }
  
        try
        {
          log.Debug("ZenroRel.AcadPlugin.GetAutocadVersion()", "Filter Version : " + lFilter.ToString());
          s_dAutocadVersion = Double.Parse(lFilter.ToString());
        }
        catch (Exception e)
        {
          log.Err("ZenroRel.AcadPlugin.GetAutocadVersion()", null, e);
          // A version string that cannot be parsed falls back to 15.0, which selects the PS6
          // printer files in GetMirilixPrinter.
          s_dAutocadVersion = 15.0;
        }

        log.Log("ZenroRel.AcadPlugin.GetAutocadVersion()", "AutoCAD vCached Number : " + s_dAutocadVersion.ToString());
      }
      
      return s_dAutocadVersion;
    }

    private static string s_sCurVerPath = null;
    /// <summary>
    /// Reads CurVer from the AutoCAD key, then CurVer under that subkey, and joins them as
    /// \first\second; version 16 reads HKCU and all other versions read HKLM. If any step throws,
    /// the cache stays null and the next call tries again.
    /// </summary>
    private string GetCurVerPath()
    {
	    try
	    {
        if (s_sCurVerPath == null)
        {
          string lCurVer;
          string lCurVerVer;
          RegistryKey reg;
          if ((int)GetAutocadVersion() == 16) 
          {
            reg = Registry.CurrentUser.OpenSubKey("Software\\Autodesk\\AutoCAD");
            lCurVer = (string)reg.GetValue("CurVer");
            reg.Close();
            reg = Registry.CurrentUser.OpenSubKey("Software\\Autodesk\\AutoCAD\\" + lCurVer);
            lCurVerVer = (string)reg.GetValue("CurVer");
            reg.Close();
          }
          else
          {
            reg = Registry.LocalMachine.OpenSubKey("Software\\Autodesk\\AutoCAD");
            lCurVer = (string)reg.GetValue("CurVer");
            reg.Close();
            reg = Registry.LocalMachine.OpenSubKey("Software\\Autodesk\\AutoCAD\\" + lCurVer);
            lCurVerVer = (string)reg.GetValue("CurVer");
            reg.Close();
          }
          s_sCurVerPath = @"\" + lCurVer + @"\" + lCurVerVer;
        }
	    }
	    catch (Exception e)
	    {
        log.Err("ZenroRel.AcadPlugin.GetCurVerPath()", null, e); 
	    }

      return s_sCurVerPath;
    }

    public string GetCurVerSetting(string Name)
    {
      string val = "";
      string key = APP_REG_KEY + GetCurVerPath();
      RegistryKey oKey = Registry.CurrentUser.OpenSubKey(key);
      if (oKey != null) 
	    {
        val = (string)oKey.GetValue(Name);
        oKey.Close() ;
	    }
      return val;
    }
    
    public void SetCurVerSetting(string Name, string Value)
    {
      string key = APP_REG_KEY + GetCurVerPath();
      RegistryKey oKey = Registry.CurrentUser.CreateSubKey(key);
      if (oKey != null) 
	    {
        oKey.SetValue(Name, Value);
        oKey.Close() ;
	    }
    }

    public string GetAppFolder()
    {
      string val = "";
      string key = APP_REG_KEY;
      RegistryKey oKey = Registry.LocalMachine.OpenSubKey(key);
      if (oKey != null) 
      {
        val = (string)oKey.GetValue("InstallFolder");
        oKey.Close() ;
      }
      return val;
    }

    
    private string GetPc3Path(bool pDefault)
    {
      string lPc3Path = GetAppFolder() + "\\PC3";
      
      if (!pDefault)
      {
	      string lKey = APP_REG_KEY;
	      RegistryKey oKey = Registry.CurrentUser.OpenSubKey(lKey);
	      if (oKey != null) 
        {
          lPc3Path = (string)oKey.GetValue("PC3Path", lPc3Path);
          oKey.Close() ;
        }
      }

      return lPc3Path;
    }
    
    public string GetSettingsFolder()
    {
      string val = "";
      string key = APP_REG_KEY;
      RegistryKey oKey = Registry.LocalMachine.OpenSubKey(key);
      if (oKey != null) 
	    {
        val = (string)oKey.GetValue("SettingsFolder");
        oKey.Close() ;
	    }
      return val;
    }

    
    public string GetAutoCadRoamableRoot()
    {
      string val = "";
      string key = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
      RegistryKey oKey = Registry.CurrentUser.OpenSubKey(key);
      if (oKey != null) 
      {
        val = (string)oKey.GetValue("RoamableRootFolder");
        oKey.Close() ;
      }
      return val;
    }
    

    public string GetAutoCadLocation()
    {
      string val = "";
      string key = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
      RegistryKey oKey = Registry.LocalMachine.OpenSubKey(key);
      if (oKey != null) 
      {
        val = (string)oKey.GetValue("AcadLocation");
        oKey.Close() ;
      }
      return val;
    }

    public string GetProductName()
    {
      string val = "";
      string key = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
      RegistryKey oKey = Registry.LocalMachine.OpenSubKey(key);
      if (oKey != null) 
      {
        val = (string)oKey.GetValue("ProductName");
        oKey.Close() ;
      }
      return val;
    }

    internal long PmpTicks()
    {
      try
      {
        string lPmpUserPath = GetPc3Path(false) + "\\Mirilix.pmp";  
        string lPmpDefPath = GetPc3Path(true) + "\\Mirilix.pmp";  
        string lPmpAcadPath = "";
        try
        {
          lPmpAcadPath = m_oAcadApp.Preferences.Files.PrinterDescPath + "\\Mirilix.pmp";  
        }
        catch (Exception e2)
        {
          log.Err("ZenroRel.AcadPlugin.PmpTicks", "StrBbFile3", e2);
        }

        long lPmpUserTicks = 0;
        long lPmpDefTicks = 0;
        long lPmpAcadTicks = 0;

        if (File.Exists(lPmpUserPath))
          lPmpUserTicks = File.GetLastWriteTime(lPmpUserPath).Ticks;
        if (File.Exists(lPmpDefPath))
          lPmpDefTicks = File.GetLastWriteTime(lPmpDefPath).Ticks;
        if (File.Exists(lPmpAcadPath))
          lPmpAcadTicks = File.GetLastWriteTime(lPmpAcadPath).Ticks;

        long lPmpTicks = lPmpUserTicks;
        if (lPmpDefTicks > lPmpTicks)
          lPmpTicks = lPmpDefTicks;
        if (lPmpAcadTicks > lPmpTicks)
          lPmpTicks = lPmpAcadTicks;
        
        return lPmpTicks;
      }
      catch (Exception e)
      {
        log.Err("ZenroRel.AcadPlugin.PmpTicks", null, e);
        return -1;
      }
    }

    internal bool AcadSetPrefs()
    {
      try
      {
        log.Begin("ZenroRel.AcadPlugin.AcadSetPrefs()");

        string val = m_oAcadApp.Preferences.Profiles.ActiveProfile;
        log.Log(null, "Original Profile Name: " + val);
        SetCurVerSetting("Profile", val);
	
        val = m_oAcadApp.Preferences.Files.PrinterConfigPath;
        log.Log(null, "Original PrinterConfigPath: " + val);
        SetCurVerSetting("PrinterConfigPath", val);
	
        val = GetPc3Path(false);
        log.Log(null, "Set PrinterConfigPath To: " + val);
        // Only the user folder is checked for existence; the default folder used in the retry is
        // not.
        if (Directory.Exists(val))
        {
          try
          {
	          m_oAcadApp.Preferences.Files.PrinterConfigPath = val;
          }
          catch (Exception e)
          {
            log.Err(null, "ERROR: Could not set Plotter Path. Retry Default!", e);

            try
            {
	            val = GetPc3Path(true);
	            m_oAcadApp.Preferences.Files.PrinterConfigPath = val;
            }
            catch (Exception e1)
            {
              log.Err(null, "ERROR: Could not set Plotter Path.", e1);
              return false;
            }
          }
        }
        else
        {
          log.Err(null, "ERROR: Plotter Folder does not exist.", null);
          return false;
        }
      }
      finally
      {
        log.End();
      }

      return true;
    }

    
    internal bool AcadResetPrefs()
    {
      string lPc3Path = GetCurVerSetting("PrinterConfigPath");
      bool result = false;
    
      try
      {
        log.Begin("ZenroRel.AcadPlugin.AcadResetPrefs()");

        if (lPc3Path != "")
        {
          try
          {
            log.Log("Reset PrinterConfigPath To: " + lPc3Path);	
            if (m_oAcadApp.Preferences.Files.PrinterConfigPath != lPc3Path)
            {
              m_oAcadApp.Preferences.Files.PrinterConfigPath = lPc3Path;
            }
            result = true;
          }
          // this is here in case the plugin gets loaded before PlotConfigPath
          // has been created in the registry...
          catch (ArgumentException e)
          {
            // This return skips clearing the saved values below, so they stay pending for a later
            // reset.
            log.Err(null, "Ignore error!", e);
            return true;
          }
          catch (Exception e)
          {
            // If the path already holds the saved value, the exception is treated as success.
            // Otherwise the roamable root plus Plotters is tried, and that also counts as success
            // if the path ends up equal to it.
            if (m_oAcadApp.Preferences.Files.PrinterConfigPath != lPc3Path)
	          {
              log.Err(null, "Could not reset PrinterConfigPath, try default AutoCAD PrinterConfigPath.", e);
              string val = GetAutoCadRoamableRoot() + "Plotters";                                
              log.Log(null, "Reset Plotter Path To: " + val);	
              try
              {
                m_oAcadApp.Preferences.Files.PrinterConfigPath = val;
                result = true;
              }
              catch (Exception e1)
              {
                if (m_oAcadApp.Preferences.Files.PrinterConfigPath != val)
                {
                  log.Err(null, "ERROR: Could not reset PrinterConfigPath.", e1);
                  return false;
                }
                else
                {
                  result = true;
                }
              }
            }
            else
            {
              result = true;
            }
          }
          // Clearing both values makes the next call take the already-reset branch; the return
          // false above leaves them in place.
          SetCurVerSetting("PrinterConfigPath", "");
          SetCurVerSetting("Profile", "");
        }
        else
        {
          log.Log(null, "OK: Plotter Already Reset");
          result = false;
        }
      }
      finally
      {
        log.End(result.ToString());
      }

      return result;
    }

    public string GetMirilixPrinter()
    {
      double lAutocadVer = GetAutocadVersion();    
      int lRes;
      if (m_oGlobalConversionSettings.GetInt("LineQuality") == 0)
        lRes = 1200;
      else
        lRes = 600;

      if (lAutocadVer == 15.0)
      {
        if (lRes != 1200)
          return "Mirilix PS6 MidRes.pc3";
        else
          return "Mirilix PS6 HighRes.pc3";
      }
      else if (lAutocadVer > 15.0 && lAutocadVer < 16.0)
      {
        if (lRes != 1200)
          return "Mirilix PS7 MidRes.pc3";
        else
          return "Mirilix PS7 HighRes.pc3";
      }
      else if (lAutocadVer >= 16.0 && lAutocadVer < 17.0)
      {
        if (lRes != 1200)
          return "Mirilix PS8 MidRes.pc3";
        else
          return "Mirilix PS8 HighRes.pc3";      
      }

      return "";
    }    
  }
}
