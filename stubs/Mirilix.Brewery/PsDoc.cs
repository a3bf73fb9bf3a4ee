// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery
{
	/// <summary>
	/// A page of a PsDoc: its PostScript file and options.
	/// </summary>
	public class PsFile
	{
		public string FileName;
		public JobOptions JobOptions;
		public int Index;
		internal pbPsFileTypeEnu m_eType;
	}

	/// <summary>
	/// A document to convert: PostScript pages with their options, annotations, document
	/// information and raw PostScript. SaveAs writes them as one PostScript job with pdfmark and
	/// has Ghostscript convert it.
	/// </summary>
	public class PsDoc
	{
		private static readonly Encoding s_oLatin1 = Encoding.GetEncoding(28591);

		private ArrayList m_oPsFiles = new ArrayList();
		private ArrayList m_oAnnots = new ArrayList();
		private ArrayList m_oCustomInfo = new ArrayList();		// { key, value }
		private StringBuilder m_oRawPS = new StringBuilder();
		private string m_sDocInfo = null;
		private Utilities m_oUtils = new Utilities();

		public ArrayList Annots { get { return m_oAnnots; } }
		public Utilities Utils { get { return m_oUtils; } }

		#region Pages
		/// <summary>
		/// Adds the PostScript file as the next page, with a copy of the options (defaults when null).
		/// Returns 0, or -1 when the file does not exist.
		/// </summary>
		public int AddPsFileEx(string pFileName, JobOptions pJobOptions, pbPsFileTypeEnu pType)
		{
			if (!File.Exists(pFileName))
				return -1;
			PsFile ps = new PsFile();
			ps.FileName = pFileName;
			ps.JobOptions = pJobOptions != null ? pJobOptions.Copy() : new JobOptions();
			ps.Index = m_oPsFiles.Count;
			ps.m_eType = pType;
			m_oPsFiles.Add(ps);
			return 0;
		}

		public int PsFileCount()
		{
			return m_oPsFiles.Count;
		}

		/// <summary>
		/// Page pPage [0..n-1], or null.
		/// </summary>
		public PsFile GetPsFile(int pPage)
		{
			return pPage >= 0 && pPage < m_oPsFiles.Count ? (PsFile)m_oPsFiles[pPage] : null;
		}

		/// <summary>
		/// The page made from the file pFileName, or null.
		/// </summary>
		public PsFile GetPsFile(string pFileName)
		{
			foreach (PsFile ps in m_oPsFiles)
				if (string.Equals(Path.GetFullPath(ps.FileName), Path.GetFullPath(pFileName), StringComparison.OrdinalIgnoreCase))
					return ps;
			return null;
		}
		#endregion

		#region Annotations and document information
		/// <summary>
		/// A text stamp at pX,pY (points). Outside an existing page it is returned but not added.
		/// </summary>
		public AnnFreeText AddFreeText(int pPage, double pX, double pY, string pText, string pFontName, int pFontSize)
		{
			AnnFreeText txt = new AnnFreeText(pPage, pX, pY, pText, pFontName, pFontSize);
			PsFile ps = GetPsFile(pPage);
			if (ps != null && pX >= 0 && pY >= 0 && pX <= ps.JobOptions.Width && pY <= ps.JobOptions.Height)
				m_oAnnots.Add(txt);
			return txt;
		}

		/// <summary>
		/// An unsigned signature field named pName.
		/// </summary>
		public Annotation AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription)
		{
			Annotation ann = new Annotation(pPage, pX1, pY1, pX2, pY2, "Widget");
			ann.m_sFieldName = Mark.NewName();
			ann.m_sEntries = " /_objdef " + ann.m_sFieldName + " /FT /Sig /T " + Mark.CSStr(pName) + " /TU " + Mark.CSStr(pDescription);
			m_oAnnots.Add(ann);
			return ann;
		}

		/// <summary>
		/// Embeds the file (read now) with an attachment icon at pX,pY; null if it cannot be read.
		/// </summary>
		public Annotation AddFileAttach(int pPage, double pX, double pY, string pFileName)
		{
			byte[] data;
			try
			{
				data = File.ReadAllBytes(pFileName);
			}
			catch (Exception)
			{
				return null;
			}
			string name = Mark.CSStr(Path.GetFileName(pFileName)), obj = Mark.NewName();
			Annotation ann = new Annotation(pPage, pX, pY, pX + 20, pY + 20, "FileAttachment");
			ann.m_sObjects = "[ /_objdef " + obj + " /type /stream /OBJ pdfmark\n"
				+ "[ " + obj + " << /Type /EmbeddedFile /Params << /Size " + data.Length + " >> >> /PUT pdfmark\n"
				+ "[ " + obj + " <" + Mark.Hex(data) + "> /PUT pdfmark\n";
			ann.m_sEntries = " /Name /PushPin /Contents " + name + " /FS << /Type /Filespec /F " + name + " /UF " + name + " /EF << /F " + obj + " >> >>";
			m_oAnnots.Add(ann);
			return ann;
		}

		/// <summary>
		/// A link: a URI action for an address with a scheme (http://, mailto:), else a launch of the file.
		/// </summary>
		public Annotation AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL)
		{
			Annotation ann = new Annotation(pPage, pX1, pY1, pX2, pY2, "Link");
			bool uri = pURL.Contains("://") || pURL.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase);
			ann.m_sEntries = " /Border [0 0 0] /Action << " + (uri ? "/S /URI /URI " : "/S /Launch /F ") + Mark.CSStr(pURL) + " >>";
			m_oAnnots.Add(ann);
			return ann;
		}

		/// <summary>
		/// An annotation drawn through its AppearanceStream.
		/// </summary>
		public Annotation AddAnnotation(int pPage, double pX1, double pY1, double pX2, double pY2)
		{
			Annotation ann = new Annotation(pPage, pX1, pY1, pX2, pY2, "Stamp");
			m_oAnnots.Add(ann);
			return ann;
		}

		public void AddCustomInfo(string pKey, string pValue)
		{
			m_oCustomInfo.Add(new string[] { pKey, pValue });
		}

		/// <summary>
		/// Title, author, subject and keywords (blank ones are left out) and the dates.
		/// </summary>
		public void SetDocInfo(string pTitle, string pAuthor, string pSubject, string pKeywords, DateTime pModDate, DateTime pCreateDate)
		{
			StringBuilder sb = new StringBuilder("[");
			string[] keys = { "Title", "Author", "Subject", "Keywords" }, values = { pTitle, pAuthor, pSubject, pKeywords };
			for (int i = 0; i < keys.Length; i++)
				if (values[i] != null && values[i].Trim().Length > 0)
					sb.Append(" /" + keys[i] + " " + Mark.CSStr(values[i]));
			sb.Append(" /CreationDate " + PdfDate(pCreateDate) + " /ModDate " + PdfDate(pModDate) + " /DOCINFO pdfmark\n");
			m_sDocInfo = sb.ToString();
		}

		private static string PdfDate(DateTime pDate)
		{
			if (pDate.Kind == DateTimeKind.Utc)
				return "(D:" + pDate.ToString("yyyyMMddHHmmss") + "Z)";
			TimeSpan off = TimeZoneInfo.Local.GetUtcOffset(pDate);
			return "(D:" + pDate.ToString("yyyyMMddHHmmss") + (off < TimeSpan.Zero ? "-" : "+") + off.ToString("hh") + "'" + off.ToString("mm") + "')";
		}

		/// <summary>
		/// PostScript added to the end of the job (after the pages), as it is.
		/// </summary>
		public void AppendRawPostscript(string pPostScript)
		{
			m_oRawPS.Append(pPostScript).Append('\n');
		}
		#endregion

		#region Saving
		/// <summary>
		/// A Save As dialog offering the converter's output types, starting at the one set for
		/// pAppName; the type picked becomes that setting. Returns the file name, or "" when cancelled.
		/// No job options are picked here: pJobOptions is null.
		/// </summary>
		public string ShowSaveAs(IWin32Window pOwner, string pFileName, string pAppName, string pPrinterName, bool pOverwritePrompt, out JobOptions pJobOptions)
		{
			pJobOptions = null;
			AConverter conv = m_oUtils.Converter;
			RegistryKey key = Registry.CurrentUser.CreateSubKey(Utilities.BrewReg + pAppName);
			pbFileTypeEnu type;
			conv.FindFileType((string)key.GetValue("DefaultFileType", ".pdf"), out type);
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				StringBuilder filter = new StringBuilder();
				foreach (pbFileTypeEnu t in conv.SupportedFileTypes)
					filter.Append((filter.Length > 0 ? "|" : "") + conv.FileTypeDesc[t] + " (*" + conv.FileExtMap[t] + ")|*" + conv.FileExtMap[t]);
				dlg.Filter = filter.ToString();
				dlg.FilterIndex = Array.IndexOf(conv.SupportedFileTypes, type) + 1;
				dlg.DefaultExt = (string)conv.FileExtMap[type];
				dlg.AddExtension = true;
				dlg.OverwritePrompt = pOverwritePrompt;
				dlg.InitialDirectory = Path.GetDirectoryName(pFileName);
				dlg.FileName = Path.GetFileNameWithoutExtension(pFileName);
				Control owner = pOwner != null ? Control.FromHandle(pOwner.Handle) : null;
				DialogResult result = owner != null ? dlg.ShowDialog(owner) : dlg.ShowDialog();
				if (result == DialogResult.OK)
					key.SetValue("DefaultFileType", (string)conv.FileExtMap[conv.SupportedFileTypes[dlg.FilterIndex - 1]]);
				key.Close();
				return result == DialogResult.OK ? dlg.FileName : "";
			}
		}

		/// <summary>
		/// Converts the document to pFileName. The output type, colour depth, Open in viewer and
		/// Delete PostScript come from HKCU BrewReg + pAppName (DefaultFileType, ColorDepth,
		/// OpenInViewer, DeleteTargetPs; missing ones: .pdf, 24 bit, on, on). The file gets the
		/// type's extension; PNG, JPEG and BMP hold one page a file, so several pages are written
		/// as name-1, name-2, ... The job PostScript is written beside it (name.ps). pRegCode is not used.
		/// </summary>
		public pbSaveAsResultEnu SaveAs(IWin32Window pOwner, string pFileName, string pAppName, int pRegCode)
		{
			AConverter conv = m_oUtils.Converter;
			conv.ErrorDescription = "";
			if (pFileName == null || pFileName.Trim().Length == 0)
				return pbSaveAsResultEnu.pbSaveBlankTargetFileName;
			if (m_oPsFiles.Count == 0)
				return pbSaveAsResultEnu.pbSaveNoPsFiles;

			string sType = ".pdf", sDepth = "4", sView = "1", sDelete = "1";
			RegistryKey key = Registry.CurrentUser.OpenSubKey(Utilities.BrewReg + pAppName);
			if (key != null)
			{
				sType = Convert.ToString(key.GetValue("DefaultFileType", sType));
				sDepth = Convert.ToString(key.GetValue("ColorDepth", sDepth));
				sView = Convert.ToString(key.GetValue("OpenInViewer", sView));
				sDelete = Convert.ToString(key.GetValue("DeleteTargetPs", sDelete));
				key.Close();
			}
			pbFileTypeEnu type;
			int depth;
			if (!conv.FindFileType(sType, out type))
				return pbSaveAsResultEnu.pbSaveFileTypeNotAvail;
			pbColorDepthEnu color = conv.BestColorDepth(type, int.TryParse(sDepth, out depth) ? (pbColorDepthEnu)depth : pbColorDepthEnu.c24BitColor);
			bool pdf = type == pbFileTypeEnu.pbFilePDF;

			string ext = (string)conv.FileExtMap[type];
			string target = Path.GetFullPath(pFileName);
			if (!string.Equals(Path.GetExtension(target), ext, StringComparison.OrdinalIgnoreCase))
				target = Path.ChangeExtension(target, ext);
			// Ghostscript's output name: % doubled, %d numbers the pages.
			string output = target.Replace("%", "%%"), first = target;
			if (!pdf && type != pbFileTypeEnu.pbFileTIFF && m_oPsFiles.Count > 1)
			{
				output = Path.ChangeExtension(output, null) + "-%d" + ext;
				first = Path.ChangeExtension(target, null) + "-1" + ext;
			}
			try
			{
				if (File.Exists(target))
					File.Delete(target);
			}
			catch (Exception)
			{
				return pbSaveAsResultEnu.pbSaveDeleteExistingTargetFailed;
			}

			foreach (PsFile ps in m_oPsFiles)
				if (!File.Exists(ps.FileName))
					return pbSaveAsResultEnu.pbSaveAddingPsFileFailed;
			string job = Path.ChangeExtension(target, ".ps");
			try
			{
				WriteJob(job, pdf);
			}
			catch (Exception x)
			{
				conv.ErrorDescription = x.Message;
				return pbSaveAsResultEnu.pbSaveCreateTempTargetPsFailed;
			}

			JobOptions opts = ((PsFile)m_oPsFiles[0]).JobOptions;
			StringBuilder args = new StringBuilder("-q -dNOPAUSE -dBATCH -dSAFER -dALLOWPSTRANSPARENCY -sDEVICE=" + conv.Device(type, color));
			if (pdf && color == pbColorDepthEnu.cGrayScale)
				args.Append(" -sColorConversionStrategy=Gray -dProcessColorModel=/DeviceGray");
			if (!pdf)
				args.Append(" -r" + opts.ImageResolution + " -dTextAlphaBits=" + AlphaBits(opts.ImageAliasingText) + " -dGraphicsAlphaBits=" + AlphaBits(opts.ImageAliasingGraphics));
			if (type == pbFileTypeEnu.pbFileJPEG)
				args.Append(" -dJPEGQ=" + opts.JpegQuality);
			args.Append(" \"-sOutputFile=" + output + "\" \"" + job + "\"");
			try
			{
				if (!conv.Run(args.ToString()))
				{
					if (File.Exists(target))
						File.Delete(target);
					return pbSaveAsResultEnu.pbSaveErrorDLL;
				}
			}
			catch (Win32Exception x)
			{
				conv.ErrorDescription = AConverter.GS_PATH + ": " + x.Message;
				return pbSaveAsResultEnu.pbSaveConverterNotAvail;
			}

			if (IsOn(sDelete))
			{
				File.Delete(job);
				foreach (PsFile ps in m_oPsFiles)
					if (ps.m_eType == pbPsFileTypeEnu.pbPsFileTemp)
						File.Delete(ps.FileName);
			}
			if (IsOn(sView))
			{
				try
				{
					ProcessStartInfo psi = new ProcessStartInfo(first);
					psi.UseShellExecute = true;
					Process.Start(psi);
				}
				catch (Exception)
				{
					return pbSaveAsResultEnu.pbSaveViewerNotInstalled;
				}
			}
			return pbSaveAsResultEnu.pbSaveSuccessful;
		}

		private static bool IsOn(string pValue)
		{
			return pValue == "1" || string.Equals(pValue, "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Ghostscript's alpha bits (1, 2, 4) for an anti-aliasing setting (1, 2, 4, 8).
		/// </summary>
		private static int AlphaBits(int pAliasing)
		{
			return pAliasing >= 4 ? 4 : pAliasing >= 2 ? 2 : 1;
		}

		/// <summary>
		/// The job: each page's options and content, then the annotations, the signature fields,
		/// the raw PostScript and the document information.
		/// </summary>
		private void WriteJob(string pJobFile, bool pPdf)
		{
			using (StreamWriter w = new StreamWriter(pJobFile, false, s_oLatin1))
			{
				w.NewLine = "\n";
				w.Write("%!PS-Adobe-3.0\n/pdfmark where {pop} {userdict /pdfmark /cleartomark load put} ifelse\n");
				foreach (PsFile ps in m_oPsFiles)
				{
					if (pPdf)
						w.Write(ps.JobOptions.DistillerPS());
					w.Write(ps.JobOptions.PageSetupPS());
					w.Write(PageContent(ps.FileName));
					w.Write("\n");
				}
				StringBuilder fields = new StringBuilder();
				foreach (Annotation ann in m_oAnnots)
				{
					if (ann.m_nPage < 0 || ann.m_nPage >= m_oPsFiles.Count)
						continue;
					ann.Write(w);
					if (ann.m_sFieldName != null)
						fields.Append(" " + ann.m_sFieldName);
				}
				if (fields.Length > 0)
					w.Write("[ {Catalog} << /AcroForm << /Fields [" + fields + " ] /SigFlags 1 >> >> /PUT pdfmark\n");
				w.Write(m_oRawPS.ToString());
				if (m_sDocInfo != null)
					w.Write(m_sDocInfo);
				foreach (string[] info in m_oCustomInfo)
					w.Write("[ " + Mark.CSStr(info[0]) + " cvn " + Mark.CSStr(info[1]) + " /DOCINFO pdfmark\n");
			}
		}

		/// <summary>
		/// A page file's PostScript, without what a printer driver puts around it (PJL, Ctrl-D).
		/// </summary>
		private static string PageContent(string pFileName)
		{
			string text = File.ReadAllText(pFileName, s_oLatin1);
			int start = text.IndexOf("%!");
			if (start < 0)
				start = 0;
			int end = text.IndexOf("\x1b%-12345X", start);
			if (end < 0)
				end = text.Length;
			return text.Substring(start, end - start).TrimEnd('\x04');
		}
		#endregion
	}
}
