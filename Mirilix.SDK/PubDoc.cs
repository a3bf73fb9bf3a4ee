using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Mirilix.Utilities;

namespace Mirilix.SDK
{
	/// <summary>
	/// The Brewery SDK Wrapper is used to abstract the Brewery.Core.dll funtionality away
	/// from the OCX/Application programmer
	/// </summary>
	/// 
	[Guid("0BE6E006-640D-42a7-A290-717D5AEABA11")]
	public class PubDoc: IPubDoc
	{
		private Mirilix.Brewery.PsDoc _EXT;

		/// <summary>
		/// Converts a PostScript string to PDF format
		/// </summary>
		/// <param name="pFormatType">
		/// 0 = String is Regular, 
		/// 1 = Literal, 
		/// 2 = Hexadecimal
		/// </param>
		/// <param name="sPS">PostScript string to convert to PDF format</param>
		/// <returns>Converted string</returns>
		/// <remarks>
		/// Some action types, such as sounds, JavaScript, and file attachment, require the
		/// PDF string to be in a proper format, as defined in the Core library Ps_Mark.cs
		/// </remarks>
		public static string FormatPDFString(int pFormatType, string sPS)
		{
			string sResult;
			switch (pFormatType)
			{
				case 0: 
					sResult = Brewery.PDFMark.Mark.CSStr(sPS); break;
				case 1: 
					sResult = Brewery.PDFMark.Mark.CLStr(sPS); break;
				case 2: 
					sResult = Brewery.PDFMark.Mark.CHStr(sPS); break;
				default:
					sResult = Brewery.PDFMark.Mark.CSStr(sPS); break;
			}
			return sResult;
		}


		public PubDoc()
		{
			try 
			{
                PushbuttonPub.log.Begin(StringDecoder.Decode(""));
                this._EXT=new Brewery.PsDoc();
                this.zConverterErrorDescription = StringDecoder.Decode("");
            }
            finally
            {
	            PushbuttonPub.log.End (null);
            }
		}

        [DispId (1)]
        public int AddPage (string pFileName, JobOpts pJobOptions, int pSpecialType)
        {
            int ret = 0;
            try
            {
                PushbuttonPub.log.Begin (StringDecoder.Decode(""));
                ret = this._EXT.AddPsFileEx (pFileName, pJobOptions.GetBrewOptions(), (Brewery.pbPsFileTypeEnu)pSpecialType);
            }
            finally
            {
	            PushbuttonPub.log.End (ret.ToString());
            }
	        return ret;
        }

		/// <summary>
		/// Creates a temporary PostScript file.
		/// </summary>
		/// <remarks>
		/// Will create a temporary PostScript file whose name is visible to the returned result.
		/// Whatis stored in this file will be concatenated onto the end of the .PS file that is
		/// ultimately translated to PDF.
		/// </remarks>
		[DispId(2)]
        public string GetTempPsFileName ()
        {
	        string ret = Brewery.Utilities.GetTempFile ();
            PushbuttonPub.log.Debug(StringDecoder.Decode(""), ret);
            return ret;
        }

		/// <summary>
		/// Creates a text stamp on the speciifed page at the x,y coordinates
		/// </summary>
		/// <param name="pPage">Page number that the text will be stamped on [0..n]</param>
		/// <param name="pX">X location <0 or >Width of page will not stamp</param>
		/// <param name="pY">Y location <0 or >Height of page will not stamp</param>
		/// <param name="pStampText">String to stamp on page</param>
		/// <param name="pFontName">Name of font such as Aerial or arial.ttf</param>
		/// <param name="pFontSize">Size of font in points</param>
		/// <param name="pFontColor">RGB value of font color. eg 0xFF0000 = red, 0x00FF00=Green, 0x0000FF=Blue</param>
		/// <param name="pAlignment">Text Alignment 0=left, 1=center, TDV | 2=right</param>
		[DispId(3)]
		public void AddTextStamp(int pPage, double pX, double pY, string pStampText, string pFontName, int pFontSize, int pFontColor, int pAlignment)
		{
			try 
			{
			    PushbuttonPub.log.Begin(StringDecoder.Decode(""));
                Brewery.PDFMark.AnnFreeText txt = this._EXT.AddFreeText(pPage, pX, pY, pStampText, pFontName, pFontSize);
			    txt.SetForeColorRGB ( new Brewery.RGBColor (pFontColor));
			    txt.TextAlignment = (Brewery.PDFMark.pdfTextAlign)pAlignment;
			    txt.SetFlags (false, false, true, false, false, false, true);
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err (null, null, e);
			}
            finally
            {
	            PushbuttonPub.log.End (null);
            }
        }

		/// <summary>
		/// Creates a Digital Signature Widget on the specified page in the X1,Y1 X2,Y2 locations
		/// </summary>
		/// <param name="pPage">Page number that the text will be stamped on [0..n]</param>
		/// <param name="X1">X1 lower left corner of rectangle X=[0,n] unit are points (1/72th inch)</param>
		/// <param name="Y1">Y1,Y1 lower left corner of rectangle Y=[0,n] unit are points (1/72th inch)</param>
		/// <param name="X2">X2 upper right corner of rectangle</param>
		/// <param name="Y1">Y2 upper right corner of rectangle</param>
		/// <param name="pName">Name of the signature when signed.</param>
		/// <param name="pDescription">Description of the signature typically the reason for the signature</param>
		[DispId(4)]
		public void AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription)
		{
			PushbuttonPub.log.Debug(StringDecoder.Decode(""), pName);
			this._EXT.AddDigSig(pPage, pX1, pY1, pX2, pY2, pName,pDescription );
		}

		/// <summary>
		/// Atatches a file to the PDF document and places an attachment annotation on the page
		/// </summary>
		/// <param name="pPage">Page number really only used for placement of the icon</param>
		/// <param name="pX1">X1 coordinate for placement of an attachment annotation</param>
		/// <param name="pY1">Y1 coordinate for placement of an attachment annotation</param>
		/// <param name="pFileName">Full path to the file to be attached to the PDF file</param>
		/// <returns>True annotation added False if not</returns>
		[DispId(5)]
		public bool AddFileAttach(int pPage, double pX, double pY, string pFileName)
		{
			PushbuttonPub.log.Debug(StringDecoder.Decode(""), pFileName);
			return this._EXT.AddFileAttach(pPage, pX, pY, pFileName) != null;
		}

		/// <summary>
		/// Stamps a hyperlink on the generated document
		/// </summary>
		/// <param name="pPage">Page that the hyperlink should be on</param>
		/// <param name="pX1"> X1 Coordinate of the lower left corner of the rectangle of the hyperlink</param>
		/// <param name="pY1">Y1 Coordinate of the lower left corner of the rectangle for the hyperlink</param>
		/// <param name="pX2">X2 Coordinate of the upper right corner of the rectangle for the hyperlink</param>
		/// <param name="pY2">Y2 Coordinate of the upper right corner of the rectangle for the hyperlink</param>
		/// <param name="pURL">Web address of the hyperlink</param>
		[DispId(6)]
		public void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL)
		{
			PushbuttonPub.log.Debug("", pURL);
			this._EXT.AddHyperLink(pPage, pX1, pY1, pX2, pY2, pURL);
		}

		/// <summary>
		/// Add a custom info string to the PDF file
		/// </summary>
		/// <param name="pKey">Name of the custom info field to be created to existing</param>
		/// <param name="pValue">Value of the field to add to the custom info field</param>
		/// <remarks>
		/// Acrobat allows the user to create custom fields in the PDF file in the
		/// document summary view. This adds those fields.
		/// </remarks>
		[DispId(7)]
		public void AddCustomInfo(string pKey, string pValue)
		{
            PushbuttonPub.log.Debug(StringDecoder.Decode(""), pKey + StringDecoder.Decode("zgz") + pValue);
			this._EXT.AddCustomInfo(pKey, pValue);
		}

		/// <summary>
		/// Clears all of the annotations in the document
		/// </summary>
		[DispId(8)]
		public void ClearAnnotations()
		{
			PushbuttonPub.log.Debug(StringDecoder.Decode(""), null);
			this._EXT.Annots.Clear();
		}

		/// <summary>
		/// Displays the Save As... dialog box.
		/// </summary>
		/// <param name="pHWnd">Handle to a window that the dialog box shows on</param>
		/// <param name="pFileName">Filename to use a the default</param>
		/// <param name="pAppName">Name of the main AutoCAD/PDFAdmin Window that the 
		/// dialog will show on in the event of the pHWnd being null the Program Name must be used
		/// </param>
		/// <param name="pJobOpts">Receives the job options chosen in the dialog box</param>
		/// <returns>The file name chosen in the dialog box</returns>
		/// <remarks>
		/// Will show a dialog box allowing the user to save the PDF file to disk,
		/// but before that occurs, the original PostScript file is placed through a
		/// filtering process.
		/// </remarks>
		[DispId(9)]
		public string ShowSaveAs(int pHWnd, string pFileName, string pAppName, JobOpts pJobOpts)
		{
			WinWrapper wndw = new WinWrapper(new IntPtr(pHWnd));
			Mirilix.Brewery.JobOptions popts;
			string fileName;
			fileName = this._EXT.ShowSaveAs(wndw, pFileName, pAppName, pAppName, true, out popts);
			if (popts!=null)
			{
				pJobOpts.SetBrewOptions(popts);
			}
			PushbuttonPub.log.Debug(StringDecoder.Decode(""), fileName);
			return fileName;
		}

		/// <summary>
		/// Displays the Save As... dialog box.
		/// </summary>
		/// <param name="pHWnd">Handle to a window that the dialog box shows on</param>
		/// <param name="pFileName">Filename to use a the default file name in the Save As... dialog box</param>
		/// <param name="pRegCode">Security Key required to use one of the extended features</param>
		/// <param name="pAppName">Name of the main AutoCAD/PDFAdmin Window that the 
		/// dialog will show on in the event of the pHWnd being null the Program Name must be used
		/// </param>
		/// <returns>Results of the save operation</returns>
		/// <remarks>
		/// Shows the Save As dialog to the user to prevent user from showing another dialog that
		/// may be modal to the Save As... dialog.
		/// Same functionality as ShowSaveAs except this routine shows the Save As dialog box also
		/// </remarks>	
		[DispId(10)]
		public pbSaveAsResultEnu SaveAs(int pHWnd, int pRegCode, string pFileName, string pAppName)
		{
			Mirilix.Brewery.pbSaveAsResultEnu iRet = Brewery.pbSaveAsResultEnu.pbSaveErrorDLL;
			try 
			{
				WinWrapper wndw = new WinWrapper(new IntPtr(pHWnd));
				PushbuttonPub.log.Begin(StringDecoder.Decode(""));
				string sDir = pFileName == null || pFileName.Trim().Length == 0 ? "" : System.IO.Path.GetDirectoryName(pFileName);
				if (sDir.Length > 0 && !System.IO.Directory.Exists(sDir))
				{
					System.IO.Directory.CreateDirectory(sDir);
				}

				iRet = this._EXT.SaveAs(wndw,pFileName,pAppName,pRegCode);
				if (iRet == Brewery.pbSaveAsResultEnu.pbSaveErrorDLL)
				{
					zConverterErrorDescription = this._EXT.Utils.Converter.ErrorDescription;
				}
				return (pbSaveAsResultEnu)iRet;
			}
			catch (Exception x)
			{
				PushbuttonPub.log.Err (null, null, x);
				return (pbSaveAsResultEnu)iRet;
			}
			
			finally
			{
				PushbuttonPub.log.End (((int)iRet).ToString() + StringDecoder.Decode("z`z") + iRet.ToString());
			}
		}

		/// <summary>
		/// Sets the PDF document date summary information
		/// </summary>
		/// <param name="pTitle">Title property inside the PDF file</param>
		/// <param name="pAuthor">Author property inside the PDF file</param>
		/// <param name="pModDate">Date the file was modified in DateTime format</param>
		/// <param name="pCreateDate">Date the file was created in DateTime format</param>
		[DispId(11)]
		public void SetDocInfo(string pTitle, string pAuthor, System.DateTime pModDate, System.DateTime pCreateDate)
		{
			PushbuttonPub.log.Debug(""	, StringDecoder.Decode("\u000E3.6?z`z")+pTitle);
			this._EXT.SetDocInfo(pTitle, pAuthor, "", " ", pModDate, pCreateDate);
		}


	
		/// <summary>
		/// Used to get descriptive Errors about free vs licensed version problems.
		/// </summary>
		/// <remarks>
		/// If pbSaveAsResultEnu is returned to be pbSaveErrorDLL (=-9) then this property 
		/// object will contain a descriptive error as to why the pbSaveAsResultEnu was 
		/// pbSaveErrorDLL
		/// </remarks>
		[DispId(12)]
		public string ConverterErrorDescription{ get { return this.zConverterErrorDescription;}}
		private string zConverterErrorDescription;

		/// <summary>
		/// The Number of PostScript files that have been added to the PDF document
		/// </summary>
		[DispId(13)]
		public int AnnotationCount {get{return this._EXT.Annots.Count;}}

		/// <summary>
		/// Add raw PostScript code to the PostScript file before conversion to PDF occurs
		/// </summary>
		/// <param name="pPostScript">Raw PostScript code to be added to the PostScript file</param>
		/// <remarks>
		/// Use this with extra care. As it allows you to change the PostScript before the 
		/// conversion to PDF. This is in beta because are projectors are making Extensive use of 
		/// it now but not the community in general.
		/// </remarks>
		[DispId(14)]
		public void AddRawPS(string pPostScript)
		{
			this._EXT.AppendRawPostscript(pPostScript);
		}


		/// <summary>
		/// Sets the addMark callback to define marks
		/// </summary>
		/// <param name="pPage">The Page number of this mark</param>
		/// <param name="pX">The x-coordinate of the lower left corner of the rectangle for
		/// this mark</param>
		/// <param name="pY">The y-coordinate of the lower left corner of the rectangle for
		/// this mark</param>
		/// <param name="pWidth">Width of this mark</param>
		/// <param name="pHeight">Height of this mark</param>
		/// <returns>marks</returns>
		/// <remarks>
		/// Defines a new annotation of type pbAnnotationPsEmbed to mark the page, returning the
		/// PubDocAnnotation object for use in setting the appropriate flags, JobOptions, 
		/// MarkOptions, or other attributes. This should be called from the AddMarks callback to
		/// add an annotation of type pbAnnotationPsEmbed to the current page.
		/// </remarks>
		[DispId(15)]
		public PubDocAnnotation AddAnnotation(int pPage, double pX, double pY, double pWidth, double pHeight)
		{
			Mirilix.Brewery.PDFMark.Annotation ann;
			ann = this._EXT.AddAnnotation (pPage, pX, pY, pX + pWidth, pY + pHeight);
			ann.SetFlags (false, false, true, false, false, false, true);			
			return new PubDocAnnotation(ann);
		}

		/// <summary>
		/// Gets the number page in the PDF file
		/// </summary>
		[DispId(16)]
		public int GetPageCount ()
		{
			return this._EXT.PsFileCount();
		}

		/// <summary>
		/// Gets the height of the specified page
		/// </summary>
		/// <param name="pPage">Page [0..n] of the current page.</param>
		[DispId(17)]
		public double GetPageHeight (int pPage)
		{
			Brewery.PsFile psf = this._EXT.GetPsFile (pPage);
            if (psf != null)
                return psf.JobOptions.Height;
            return 0.0;
        }

		/// <summary>
		/// Gets the width of the specified page
		/// </summary>
		/// <param name="pPage">Page [0..n] of the current page.</param>
		[DispId(18)]
		public double GetPageWidth (int pPage)
		{
			Brewery.PsFile psf = this._EXT.GetPsFile (pPage);
            if (psf != null)
                return psf.JobOptions.Width;
            return 0.0;
        }

		/// <summary>
		/// Gets the PostScript file name of the specified page
		/// </summary>
		/// <param name="pPage">Page [0..n] of the current page.</param>
		[DispId(19)]
		public string GetPsFileName (int pPage)
		{
			Brewery.PsFile psf = this._EXT.GetPsFile (pPage);
			if (psf != null)
				return psf.FileName;
			return null;
		}

		/// <summary>
		/// Gets the page number of the specified PostScript file
		/// </summary>
		/// <param name="pPsFileName">Name of the temporary PostScript file</param>
		[DispId(20)]
		public int GetPageNumber (string pPsFileName)
		{
			return this._EXT.GetPsFile (pPsFileName).Index;
		}

		/// <summary>
		/// Used to set the current transparency blend mode to be used by the main printer driver, 
		/// before marks are applied.
		/// </summary>
		/// <param name="pPage">Page number to apply the options to. If pPage is negative the options 
		/// settings will be applied to all pages in the PDF document</param>
		/// <param name="pBlendMode">Blend Mode e.g. "Multiply", "Overlay"</param>
		/// <param name="pAlpha">Opacity of the objects.</param>
		[DispId (21)]
        public void SetPageTransparentcy (int pPage, string pBlendMode, double pAlpha)
        {
            Mirilix.Brewery.PsFile ps = null;
            if (pPage < 0)
            {
        		int lastfile = this._EXT.PsFileCount();
		        for (int cnt = 0; cnt < lastfile; cnt++)
		        {
			        ps = this._EXT.GetPsFile (cnt);
			        ps.JobOptions.SetPageTransparentcy(pBlendMode, pAlpha);
		        }
            }
            else
            {
               ps = this._EXT.GetPsFile(pPage);
               if (ps != null)
                    ps.JobOptions.SetPageTransparentcy(pBlendMode, pAlpha);
            }
        }
	}
}
