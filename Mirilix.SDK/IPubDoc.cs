using System;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
    [GuidAttribute("03CEF044-FD99-4498-8949-48FC6A66F8B8")]
    public interface IPubDoc
    {
        [DispId(1)]
        int AddPage(string pPsFileName, JobOpts pJobOptions, int pSpecialType);

        [DispId(2)]
        string GetTempPsFileName();

        [DispId(3)]
        void AddTextStamp(int pPage, double pX, double pY, string pStampText, string pFontName,
            int pFontSize, int pFontColor, int pAlignment);

        [DispId(4)]
        void AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName,
            string pDescription);
        
        [DispId(5)]
        bool AddFileAttach(int pPage, double pX, double pY, string pFileName);
        
        [DispId(6)]
        void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL);
        
        [DispId(7)]
        void AddCustomInfo(string pKey, string pValue);
        
        [DispId(8)]
        void ClearAnnotations();
        
        [DispId(9)]
        string ShowSaveAs(int pHWnd, string pFileName, string pAppName, JobOpts pJobOpts);
        
        [DispId(10)]
        pbSaveAsResultEnu SaveAs(int pHWnd, int pRegCode, string pFileName, string pAppName);
        
        [DispId(11)]
        void SetDocInfo(string pTitle, string pAuthor, DateTime pModDate, DateTime pCreateDate);
        
        [DispId(12)]
        string ConverterErrorDescription { get; }
        
        [DispId(13)]
        int AnnotationCount { get; }

        /// <summary>
        /// Embeds raw postscript code into the PDF documnet.
        /// </summary>

        [DispId(14)]
        void AddRawPS(string pPostScript);

        /// <summary>
        /// Adds an annotation to the PDF document. You will be able to modify the annotation.
        /// </summary>

        [DispId(15)]
        PubDocAnnotation AddAnnotation(int pPage, double pX, double pY, double pWidth, double pHeight);

        /// <summary>
        /// Gets the number of pages.
        /// </summary>
        [DispId(16)]
        int GetPageCount();

        /// <summary>
        /// Gets the page height.
        /// </summary>
        [DispId(17)]
        double GetPageHeight(int pPage);

        /// <summary>
        /// Gets the page width.
        /// </summary>
        [DispId(18)]
        double GetPageWidth(int pPage);

        /// <summary>
        /// Gets the PS file name used to create the page.
        /// </summary>
        [DispId(19)]
        string GetPsFileName(int pPage);

        /// <summary>
        /// Gets the page number used to create the ps file page.
        /// </summary>
        [DispId(20)]
        int GetPageNumber(string pPsFileName);

        [DispId(21)]
        void SetPageTransparentcy(int pPage, string pBlendMode, double pAlpha);
    }
}
