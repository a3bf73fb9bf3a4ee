// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Brewery.PDFMark
{
	/// <summary>
	/// An annotation's appearance: a PDF form XObject whose content is written with the PDF
	/// operators these methods name. Fonts are the standard PDF fonts nearest to the names given;
	/// images are read with System.Drawing.
	/// </summary>
	public class AppearanceStream
	{
		private StringBuilder m_oContent = new StringBuilder();
		private double[] m_aBox;
		private double[] m_aMatrix = { 1, 0, 0, 1, 0, 0 };
		private ArrayList m_oFonts = new ArrayList();		// base font names, /F1 = [0]
		private ArrayList m_oGStates = new ArrayList();		// ExtGState dictionaries, /GS1 = [0]
		private ArrayList m_oImages = new ArrayList();		// image XObjects { name, pdfmark }, /Im1 = [0]

		internal AppearanceStream(double pX1, double pY1, double pX2, double pY2)
		{
			SetAPBox(pX1, pY1, pX2, pY2);
		}

		private void Op(string pOperator, params double[] pOperands)
		{
			if (pOperands.Length > 0)
				m_oContent.Append(Mark.Num(pOperands)).Append(' ');
			m_oContent.Append(pOperator).Append('\n');
		}

		#region Form, graphics state and colour
		public void SetAPBox(double pX1, double pY1, double pX2, double pY2) { m_aBox = new double[] { pX1, pY1, pX2, pY2 }; }
		public void SetAPMatrix(double a, double b, double c, double d, double e, double f) { m_aMatrix = new double[] { a, b, c, d, e, f }; }
		public void SetCM(double a, double b, double c, double d, double e, double f) { Op("cm", a, b, c, d, e, f); }
		public void SetTM(double a, double b, double c, double d, double e, double f) { Op("Tm", a, b, c, d, e, f); }
		public void SetColorStroke(RGBColor pColor) { Op("RG", pColor.Red, pColor.Green, pColor.Blue); }
		public void SetColorFill(RGBColor pColor) { Op("rg", pColor.Red, pColor.Green, pColor.Blue); }
		public void SetGrayStroke(double pGray) { Op("G", pGray); }
		public void SetGrayFill(double pGray) { Op("g", pGray); }
		public void SetPenWidth(double pWidth) { Op("w", pWidth); }
		public void SetLineCap(ApLineCapStyleEnu pCap) { Op("J", (int)pCap); }
		public void SetLineJoin(ApLineJoinStyleEnu pJoin) { Op("j", (int)pJoin); }
		public void PushGraphicsState() { Op("q"); }
		public void PopGraphicsState() { Op("Q"); }

		public void SetGraphicsState(ApBlendModeEnum pBlendMode, double pPenAlpha, double pBrushAlpha, bool pTextKnockout)
		{
			m_oGStates.Add("<< /Type /ExtGState /BM /" + Mark.BlendName(pBlendMode) + " /CA " + Mark.Num(pPenAlpha)
				+ " /ca " + Mark.Num(pBrushAlpha) + " /TK " + (pTextKnockout ? "true" : "false") + " >>");
			Op("/GS" + m_oGStates.Count + " gs");
		}

		/// <summary>
		/// Writes pCommand into the content as it is.
		/// </summary>
		public void UserCommand(string pCommand) { m_oContent.Append(pCommand).Append('\n'); }
		#endregion

		#region Paths
		public void DrawMoveTo(double x, double y) { Op("m", x, y); }
		public void DrawLineTo(double x, double y) { Op("l", x, y); }
		public void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3) { Op("c", x1, y1, x2, y2, x3, y3); }
		/// <summary>
		/// Curve whose second control point is its end point (PDF y).
		/// </summary>
		public void DrawCurveToB(double x1, double y1, double x3, double y3) { Op("y", x1, y1, x3, y3); }
		/// <summary>
		/// Curve whose first control point is the current point (PDF v).
		/// </summary>
		public void DrawCurveToE(double x2, double y2, double x3, double y3) { Op("v", x2, y2, x3, y3); }
		public void DrawClosePath() { Op("h"); }
		public void DrawRect(double x, double y, double pWidth, double pHeight) { Op("re", x, y, pWidth, pHeight); }
		public void Stroke(bool pClosePath) { Op(pClosePath ? "s" : "S"); }
		public void Fill(bool pAndStroke, bool pNonZeroWinding) { Op((pAndStroke ? "B" : "f") + (pNonZeroWinding ? "" : "*")); }
		public void Clip(bool pNonZeroWinding) { Op(pNonZeroWinding ? "W n" : "W* n"); }
		#endregion

		#region Text
		public void TextBegin(double x, double y, string pFontName, double pFontSize)
		{
			Op("BT");
			TextFont(pFontName, pFontSize);
			TextMoveTo(x, y);
		}

		public void TextBeginEx(double x, double y, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, ApTextRender pRender, double pRise)
		{
			Op("BT");
			TextFontEx(pFontName, pFontSize, pCharSpace, pWordSpace, pHoriScale, pLeading, pRender, pRise);
			TextMoveTo(x, y);
		}

		public void TextMoveTo(double x, double y) { Op("Td", x, y); }

		public void TextFont(string pFontName, double pFontSize)
		{
			string font = BaseFont(pFontName);
			if (!m_oFonts.Contains(font))
				m_oFonts.Add(font);
			Op("/F" + (m_oFonts.IndexOf(font) + 1) + " " + Mark.Num(pFontSize) + " Tf");
		}

		/// <summary>
		/// The font and the text state: spacing, horizontal scale (percent), leading, render mode, rise.
		/// </summary>
		public void TextFontEx(string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, ApTextRender pRender, double pRise)
		{
			TextFont(pFontName, pFontSize);
			Op("Tc", pCharSpace);
			Op("Tw", pWordSpace);
			Op("Tz", pHoriScale);
			Op("TL", pLeading);
			TextRender(pRender);
			Op("Ts", pRise);
		}

		public void TextRender(ApTextRender pRender) { Op("Tr", (int)pRender); }
		public void TextWrite(string pText) { Op(Mark.CLStr(pText) + " Tj"); }

		/// <summary>
		/// Moves down pLeading to the next line and writes pText there.
		/// </summary>
		public void TextWrite(string pText, double pLeading)
		{
			Op("TL", pLeading);
			TextWriteNextLn(pText);
		}

		public void TextWriteEx(string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise)
		{
			Op("Tc", pCharSpace);
			Op("Tw", pWordSpace);
			Op("Tz", pHoriScale);
			Op("Ts", pRise);
			TextWrite(pText);
		}

		public void TextWriteNextLn(string pText) { Op(Mark.CLStr(pText) + " '"); }

		/// <summary>
		/// pText is already a PDF string, as PubDoc.FormatPDFString makes one: "(text)" or "&lt;hex&gt;".
		/// </summary>
		public void TextWriteFormat(string pText) { Op(pText + " Tj"); }

		/// <summary>
		/// Writes each line of pText under the one before, at the current leading.
		/// </summary>
		public void TextWriteLns(string pText)
		{
			string[] lines = pText.Replace("\r\n", "\n").Split('\n');
			TextWrite(lines[0]);
			for (int i = 1; i < lines.Length; i++)
				TextWriteNextLn(lines[i]);
		}

		public void TextEnd() { Op("ET"); }

		/// <summary>
		/// The standard PDF font for a font name ("Arial", "arial.ttf", "Times New Roman Bold").
		/// </summary>
		private static string BaseFont(string pFontName)
		{
			string name = Path.GetFileNameWithoutExtension(pFontName ?? "").Replace(" ", "");
			string lower = name.ToLowerInvariant();
			bool bold = lower.Contains("bold") || lower.EndsWith("bd");
			if (lower.StartsWith("times"))
				return bold ? "Times-Bold" : "Times-Roman";
			if (lower.StartsWith("cour"))
				return bold ? "Courier-Bold" : "Courier";
			if (lower.StartsWith("symbol"))
				return "Symbol";
			if (lower.Length == 0 || lower.StartsWith("arial") || lower.StartsWith("helv"))
				return bold ? "Helvetica-Bold" : "Helvetica";
			return name;
		}

		#endregion

		#region Images
		/// <summary>
		/// Paints the image file into the unit square of the current matrix (as PDF Do does).
		/// </summary>
		public void PutImage(string pFileName)
		{
			int w, h;
			byte[] rgb = ReadRGB(pFileName, out w, out h);
			string name = Mark.NewName();
			m_oImages.Add(new string[] { name, "[ /_objdef " + name + " /type /stream /OBJ pdfmark\n"
				+ "[ " + name + " << /Type /XObject /Subtype /Image /Width " + w + " /Height " + h
				+ " /ColorSpace /DeviceRGB /BitsPerComponent 8 >> /PUT pdfmark\n"
				+ "[ " + name + " <" + Mark.Hex(rgb) + "> /PUT pdfmark\n" });
			Op("/Im" + m_oImages.Count + " Do");
		}

		/// <summary>
		/// As PutImage, with the image inline in the content.
		/// </summary>
		public void PutImageInline(string pFileName)
		{
			int w, h;
			byte[] rgb = ReadRGB(pFileName, out w, out h);
			m_oContent.Append("BI /W " + w + " /H " + h + " /CS /RGB /BPC 8 /F /AHx ID\n").Append(Mark.Hex(rgb)).Append(">\nEI\n");
		}

		private static byte[] ReadRGB(string pFileName, out int pWidth, out int pHeight)
		{
			using (Bitmap bmp = new Bitmap(pFileName))
			{
				pWidth = bmp.Width;
				pHeight = bmp.Height;
				BitmapData data = bmp.LockBits(new Rectangle(0, 0, pWidth, pHeight), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				byte[] row = new byte[data.Stride];
				byte[] rgb = new byte[pWidth * pHeight * 3];
				for (int y = 0; y < pHeight; y++)
				{
					Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, data.Stride);
					for (int x = 0; x < pWidth; x++)
					{
						int o = (y * pWidth + x) * 3;
						rgb[o] = row[x * 3 + 2];		// the bitmap's bytes are B G R
						rgb[o + 1] = row[x * 3 + 1];
						rgb[o + 2] = row[x * 3];
					}
				}
				bmp.UnlockBits(data);
				return rgb;
			}
		}
		#endregion

		/// <summary>
		/// Writes the pdfmark that make the form XObject and returns its name.
		/// </summary>
		internal string Write(TextWriter pWriter)
		{
			StringBuilder res = new StringBuilder();
			if (m_oFonts.Count > 0)
			{
				res.Append(" /Font <<");
				for (int i = 0; i < m_oFonts.Count; i++)
					res.Append(" /F" + (i + 1) + " << /Type /Font /Subtype /Type1 /BaseFont /" + m_oFonts[i]
						+ ((string)m_oFonts[i] == "Symbol" ? "" : " /Encoding /WinAnsiEncoding") + " >>");
				res.Append(" >>");
			}
			if (m_oGStates.Count > 0)
			{
				res.Append(" /ExtGState <<");
				for (int i = 0; i < m_oGStates.Count; i++)
					res.Append(" /GS" + (i + 1) + " " + m_oGStates[i]);
				res.Append(" >>");
			}
			if (m_oImages.Count > 0)
			{
				res.Append(" /XObject <<");
				for (int i = 0; i < m_oImages.Count; i++)
				{
					string[] image = (string[])m_oImages[i];
					pWriter.Write(image[1]);
					res.Append(" /Im" + (i + 1) + " " + image[0]);
				}
				res.Append(" >>");
			}
			string name = Mark.NewName();
			pWriter.Write("[ /_objdef " + name + " /type /stream /OBJ pdfmark\n");
			pWriter.Write("[ " + name + " << /Type /XObject /Subtype /Form /BBox [" + Mark.Num(m_aBox) + "] /Matrix [" + Mark.Num(m_aMatrix)
				+ "] /Resources <<" + res + " >> >> /PUT pdfmark\n");
			pWriter.Write("[ " + name + " " + Mark.CHStr(m_oContent.ToString()) + " /PUT pdfmark\n");
			return name;
		}
	}
}
