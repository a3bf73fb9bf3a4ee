// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System;
using System.IO;

namespace Mirilix.Brewery.PDFMark
{
	/// <summary>
	/// One annotation of a page, written as an /ANN pdfmark.
	/// </summary>
	public class Annotation
	{
		internal int m_nPage;
		internal double m_dX1, m_dY1, m_dX2, m_dY2;
		internal string m_sSubtype;
		/// <summary>
		/// More entries of the annotation's dictionary, as pdfmark operands.
		/// </summary>
		internal string m_sEntries = "";
		/// <summary>
		/// pdfmark written before the annotation (objects its entries name).
		/// </summary>
		internal string m_sObjects = "";
		/// <summary>
		/// The annotation's object name when it is a form field, else null.
		/// </summary>
		internal string m_sFieldName = null;
		private int m_nFlags = 4;
		private string m_sAppearanceName;
		private AppearanceStream m_oAppearance;

		internal Annotation(int pPage, double pX1, double pY1, double pX2, double pY2, string pSubtype)
		{
			m_nPage = pPage;
			m_dX1 = pX1;
			m_dY1 = pY1;
			m_dX2 = pX2;
			m_dY2 = pY2;
			m_sSubtype = pSubtype;
		}

		public double Width { get { return m_dX2 - m_dX1; } }
		public double Height { get { return m_dY2 - m_dY1; } }

		/// <summary>
		/// The annotation flags (PDF /F bits 1 to 7).
		/// </summary>
		public void SetFlags(bool pInvisible, bool pHidden, bool pPrint, bool pNoZoom, bool pNoRotate, bool pNoView, bool pReadOnly)
		{
			bool[] bits = { pInvisible, pHidden, pPrint, pNoZoom, pNoRotate, pNoView, pReadOnly };
			m_nFlags = 0;
			for (int i = 0; i < bits.Length; i++)
				if (bits[i])
					m_nFlags |= 1 << i;
		}

		/// <summary>
		/// A new appearance (pName: "N" normal, "R" rollover, "D" down) drawn in the box pX1,pY1 - pX2,pY2.
		/// </summary>
		public AppearanceStream GetAppearanceStream(string pName, double pX1, double pY1, double pX2, double pY2)
		{
			m_sAppearanceName = pName.TrimStart('/');
			if (m_sAppearanceName.Length == 0)
				m_sAppearanceName = "N";
			m_oAppearance = new AppearanceStream(pX1, pY1, pX2, pY2);
			return m_oAppearance;
		}

		internal virtual void Write(TextWriter pWriter)
		{
			pWriter.Write(m_sObjects);
			string ap = "";
			if (m_oAppearance != null)
				ap = " /AP << /" + m_sAppearanceName + " " + m_oAppearance.Write(pWriter) + " >>";
			pWriter.Write("[ /SrcPg " + (m_nPage + 1) + " /Rect [" + Mark.Num(m_dX1, m_dY1, m_dX2, m_dY2) + "] /F " + m_nFlags
				+ " /Subtype /" + m_sSubtype + m_sEntries + ap + " /ANN pdfmark\n");
		}
	}

	/// <summary>
	/// A text stamp: a free text annotation at a point, with an appearance that draws the text.
	/// </summary>
	public class AnnFreeText : Annotation
	{
		private double m_dX;
		private string m_sText;
		private string m_sFontName;
		private int m_nFontSize;
		private RGBColor m_oColor = new RGBColor(0);
		public pdfTextAlign TextAlignment = pdfTextAlign.pdfTextAlignLeft;

		internal AnnFreeText(int pPage, double pX, double pY, string pText, string pFontName, int pFontSize)
			: base(pPage, pX, pY, pX, pY, "FreeText")
		{
			m_dX = pX;
			m_sText = pText;
			m_sFontName = pFontName;
			m_nFontSize = pFontSize;
		}

		public void SetForeColorRGB(RGBColor pColor)
		{
			m_oColor = pColor;
		}

		/// <summary>
		/// Sizes the box from the text (about 0.55 of the font size a character), placed at the point
		/// by the alignment (its left, centre or right), and draws each line in it.
		/// </summary>
		internal override void Write(TextWriter pWriter)
		{
			string[] lines = m_sText.Replace("\r\n", "\n").Split('\n');
			double lead = m_nFontSize * 1.2, width = 0;
			foreach (string line in lines)
				width = Math.Max(width, line.Length * m_nFontSize * 0.55);
			double align = TextAlignment == pdfTextAlign.pdfTextAlignCenter ? 0.5 : TextAlignment == pdfTextAlign.pdfTextAlignRight ? 1 : 0;
			m_dX1 = m_dX - width * align;
			m_dX2 = m_dX1 + width;
			m_dY2 = m_dY1 + lead * lines.Length;
			AppearanceStream ap = GetAppearanceStream("N", 0, 0, width, Height);
			ap.SetColorFill(m_oColor);
			for (int i = 0; i < lines.Length; i++)
			{
				ap.TextBegin((width - lines[i].Length * m_nFontSize * 0.55) * align, Height - (i + 1) * lead + 0.25 * m_nFontSize, m_sFontName, m_nFontSize);
				ap.TextWrite(lines[i]);
				ap.TextEnd();
			}
			m_sEntries = " /Contents " + Mark.CSStr(m_sText) + " /DA (/Helv " + m_nFontSize + " Tf " + m_oColor.Operands() + " rg) /Q " + (int)TextAlignment;
			base.Write(pWriter);
		}
	}
}
