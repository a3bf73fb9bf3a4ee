/*
 * Declares the COM-facing contracts the SDK exposes for a host application. A plugin opens or
 * finds native documents and holds global conversion settings. A native document plots a named
 * sheet into a PubDoc with a set of job options. The remaining contracts cover page setup tied to
 * a native document, the job options themselves, a settings object that hands out job options, and
 * the dialog entry points. Each interface has a fixed GUID and explicit DispIds, so late-bound
 * callers reach members by those numbers.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Mirilix.SDK
{
    [GuidAttribute("0F447D8A-EEBB-4297-8109-68FC5AFDFCE3")]
    public interface IConversionSettings
    {
        [DispId(1)]
        int Update();
        [DispId(2)]
        void Restore();
        [DispId(3)]
        void Reload();
        [DispId(4)]
        bool Initialize(string pAppName);
        [DispId(5)]
        JobOpts GetJobOptsCopy();
        /// <summary>
        /// Set-only: job options go into the settings through this property, while reading them
        /// goes through GetJobOptsCopy.
        /// </summary>
        [DispId(6)]
        JobOpts JobOptsObj { set;}
        [DispId(7)]
        string AppName { get; }
    }

    [GuidAttribute("7AC3C529-7A5E-4cb7-8D56-A58BAB22DFF0")]
    public interface IGUITap
    {
        /// <summary>
        /// Each Show method that takes a window handle also takes the registration code; ShowLog
        /// and ShowHelp take neither.
        /// </summary>
        [DispId(1)]
        int ShowAllTabs(int Hwnd, int pRegCode);
        [DispId(2)]
        int ShowSingleTab(int Hwnd, string pName, int pRegCode);
        [DispId(3)]
        void ShowLog();
        [DispId(4)]
        void ShowHelp();
        [DispId(5)]
        void ShowAbout(int Hwnd, int pRegCode);
    }

    [GuidAttribute("C902EE8D-E01C-4bd4-9440-074A0C51415D")]
    public interface IJobOpts
    {
        [DispId(1)]
        bool Load(string pFullPathFileName);
        /// <summary>
        /// Each Load overload carries its own DispId because an IDispatch caller selects members by
        /// id, not by parameter list.
        /// </summary>
        [DispId(2)]
        bool Load(string pNativeAppName, string pJobOptions);
        [DispId(3)]
        bool FindBest(string pAppName);
        [DispId(4)]
        double Height { get; set; }
        [DispId(5)]
        double Width { get; set; }
        [DispId(6)]
        int Orient { get; set; }
        [DispId(7)]
        int ImageCompression { get; set; }
        [DispId(8)]
        int ImageResolution { get; set; }
        [DispId(9)]
        int JpegQuality { get; set; }
        [DispId(10)]
        int ImageAliasingText { get; set; }
        [DispId(11)]
        int ImageAliasingGraphics { get; set; }
        [DispId(12)]
        bool LineMergeOn { get; set; }
        [DispId(13)]
        int BlendMode { get; set; }
        [DispId(14)]
        double BlendAlpha { get; set; }
        /// <summary>
        /// Takes the blend mode as a string, while the BlendMode property above holds it as an int.
        /// </summary>
        [DispId(15)]
        void SetPageTransparentcy(string pBlendMode, double pAlpha);
        [DispId(16)]
        void Reload();
        [DispId(17)]
        bool Save();
        /// <summary>
        /// Redeclared here so ToString gets its own DispId for dispatch callers.
        /// </summary>
        [DispId(18)]
        string ToString();
        [DispId(19)]
        JobOpts Copy();
    }

    [GuidAttribute("5ED4A8F3-1935-4c2e-8E8C-8ED4040BC3E3")]
    public interface INativeDoc
    {
        [DispId(1)]
        bool Initialize(object pCadDoc);
        [DispId(2)]
        bool OpenDoc(ref object pNativeApp, string pFileName);
        [DispId(3)]
        bool GetDoc(ref object pNativeApp, ref object pDoc);
        /// <summary>
        /// Plots the named sheet into the given PubDoc with the given job options and reports the
        /// outcome as an AddToPubDocResultEnu, where zero is success, 1 a warning and negative
        /// values failures.
        /// </summary>
        [DispId(4)]
        AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView);
        /// <summary>
        /// The overload that adds an XmlTextWriter takes DispId 24, above the 23 used by the last
        /// single member, so every id in the interface stays unique.
        /// </summary>
        [DispId(24)]
        AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw);
        [DispId(5)]
        bool CloseDoc(bool pSave);
        [DispId(6)]
        bool ReleaseDoc();
        [DispId(7)]
        bool ExeCmd(string pCmd, string pArgs);
        [DispId(8)]
        int SheetCount { get; }
        [DispId(9)]
        string GetSheetName(int pSheetNum);
        [DispId(10)]
        string CurrentSheetName { get; set; }
        [DispId(11)]
        string CurrentPageType { get; }
        [DispId(12)]
        APageSetup PageSetup { get; }
        [DispId(13)]
        PbWindowStateEnu WindowState { get; set; }
        [DispId(14)]
        string FullName { get; }
        [DispId(15)]
        string Name { get; }
        [DispId(16)]
        bool IsActive { get; }
        [DispId(17)]
        bool Refresh();
        [DispId(18)]
        pbPageSetupTypeEnu SelectedPageSetup { get; set; }
        [DispId(19)]
        bool GetPoint(out double pXpos, out double pYpos);
        [DispId(20)]
        bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2);
        [DispId(21)]
        string[] GetNativeData(string pKey);
        [DispId(22)]
        bool SetNativeData(string pKey, string[] pData);
        [DispId(23)]
        bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY);

    }

    [GuidAttribute("39639ECB-1DA8-4d34-9F89-ECC29CBAEB95")]
    public interface IPageSetup
    {
        [DispId(1)]
        bool Initialize(ANativeDoc pNativeDoc);
        [DispId(2)]
        bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType);
        [DispId(3)]
        bool Update(ANativeDoc pNativeDoc);
        [DispId(4)]
        void Restore();
        [DispId(5)]
        void SetMedia(Media pMedia);
        [DispId(6)]
        pbPageSetupTypeEnu PageSetupType { get; set; }
        [DispId(7)]
        bool IsInitiallized { get; }
    }

    [GuidAttribute("99C6E2C6-0D6B-47c8-B445-CF5AC8190D2D")]
    public interface IPlugin
    {
        [DispId(1)]
        bool Initialize(object pNativeApp);
        [DispId(2)]
        bool InitializeNoApp();
        [DispId(3)]
        bool ConvertToPDF(int pHwnd, int pRegCode);
        /// <summary>
        /// The extended overload takes DispId 19, so it does not clash with the basic overload's 3.
        /// </summary>
        [DispId(19)]
        bool ConvertToPDF(int pHwnd, int pRegCode, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName, bool pOpenInViewer, bool pDeletePsFile);
        [DispId(20)]
        void BluePrintPDF(int pHwnd, int pRegCode);
        [DispId(4)]
        string Version();
        [DispId(5)]
        void QuitApp();
        [DispId(6)]
        ANativeDoc OpenDoc(string pFileName);
        [DispId(7)]
        ANativeDoc GetDoc(ref object Doc);
        [DispId(8)]
        ANativeDoc GetDocByName(string pFileName);
        [DispId(9)]
        ANativeDoc GetActiveDoc();
        [DispId(10)]
        void SetSubActiveDoc(ANativeDoc pNativeDoc);
        [DispId(11)]
        AConversionSettings GlobalConversionSettings { get; }
        [DispId(13)]
        object NativeApp { get; }
        [DispId(14)]
        object NativeDocList { get; }
        [DispId(15)]
        string GetHelpFile();
        [DispId(16)]
        bool SetBatchEnabled();
        [DispId(17)]
        bool ResetBatchEnabled();
        /// <summary>
        /// Held as an IntPtr, whereas the methods above pass window handles as int; PushbuttonPub
        /// uses it as the owner window for its instance message boxes.
        /// </summary>
        [DispId(18)]
        IntPtr Hwnd { get; set; }
    }
}
