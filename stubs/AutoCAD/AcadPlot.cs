// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace AutoCAD
{
	public class AcadPlot
	{
		private const double	POINTS_PER_MM = 72 / 25.4;
		private AcadDocument	m_oDoc;

		internal AcadPlot(AcadDocument pDoc)
		{
			m_oDoc = pDoc;
		}

		/// <summary>When set, a failed plot gives false instead of throwing.</summary>
		public bool QuietErrorMode { get; set; }

		/// <summary>
		/// Plots the active layout to a one-page PostScript file at its paper size (GetPaperSize):
		/// the layout's name at the top left and each entity of the layout as its bounding box.
		/// The plot area's lower-left corner goes to the plot origin plus the lower-left margin, and
		/// the area is scaled by the layout's scale (GetCustomScale). A layout whose device is
		/// "None" can't be plotted. plotConfig is not used: the layout's own device plots.
		/// </summary>
		public bool PlotToFile(string plotFile, object plotConfig)
		{
			try
			{
				AcadLayout lLayout = m_oDoc.ActiveLayout;
				if (lLayout.ConfigName == "None")
					throw new InvalidOperationException("No plot device is set for layout " + lLayout.Name + ".");

				double lWidth, lHeight;
				lLayout.GetPaperSize(out lWidth, out lHeight);
				lWidth *= POINTS_PER_MM;
				lHeight *= POINTS_PER_MM;
				object lLow, lHigh;
				lLayout.GetPaperMargins(out lLow, out lHigh);
				double[] lMargin = (double[])lLow;
				double[] lOrigin = (double[])lLayout.PlotOrigin;
				double[] lArea = lLayout.PlotArea();
				double lScale = lLayout.Ratio() * lLayout.Unit * POINTS_PER_MM;	// points per drawing unit
				double lX = (lOrigin[0] + lMargin[0]) * POINTS_PER_MM - lArea[0] * lScale;
				double lY = (lOrigin[1] + lMargin[1]) * POINTS_PER_MM - lArea[1] * lScale;

				StringBuilder lPs = new StringBuilder();
				lPs.Append("%!PS-Adobe-3.0\n");
				lPs.Append("%%Title: (" + Text(m_oDoc.Name + " - " + lLayout.Name) + ")\n");
				lPs.Append("%%Creator: (AutoCAD stand-in)\n");
				lPs.Append("%%BoundingBox: 0 0 " + Math.Ceiling(lWidth) + " " + Math.Ceiling(lHeight) + "\n");
				lPs.Append("%%Pages: 1\n%%EndComments\n%%Page: 1 1\n");
				lPs.Append("<< /PageSize [" + N(lWidth) + " " + N(lHeight) + "] >> setpagedevice\n");
				lPs.Append("0.5 setlinewidth\n");
				foreach (AcadEntity lEntity in lLayout.Block)
				{
					object lMin, lMax;
					lEntity.GetBoundingBox(out lMin, out lMax);
					double[] a = (double[])lMin, b = (double[])lMax;
					lPs.Append(N(a[0] * lScale + lX) + " " + N(a[1] * lScale + lY) + " "
						+ N((b[0] - a[0]) * lScale) + " " + N((b[1] - a[1]) * lScale) + " rectstroke\n");
				}
				lPs.Append("/Helvetica findfont 14 scalefont setfont\n");
				lPs.Append(N(lMargin[0] * POINTS_PER_MM + 18) + " " + N(lHeight - ((double[])lHigh)[1] * POINTS_PER_MM - 28)
					+ " moveto (" + Text(lLayout.Name) + ") show\n");
				lPs.Append("showpage\n%%Trailer\n%%EOF\n");
				File.WriteAllText(plotFile, lPs.ToString(), Encoding.ASCII);
				return true;
			}
			catch (Exception) when (QuietErrorMode)
			{
				return false;
			}
		}

		private static string N(double pValue)
		{
			return pValue.ToString("0.###", CultureInfo.InvariantCulture);
		}

		/// <summary>Text for a PostScript string: ( ) \ escaped, other than printable ASCII as octal (Latin-1) or '?'.</summary>
		private static string Text(string pText)
		{
			StringBuilder lText = new StringBuilder();
			foreach (char c in pText)
			{
				if (c == '(' || c == ')' || c == '\\')
					lText.Append('\\').Append(c);
				else if (c >= 32 && c < 127)
					lText.Append(c);
				else if (c < 256)
					lText.Append('\\').Append(Convert.ToString(c, 8).PadLeft(3, '0'));
				else
					lText.Append('?');
			}
			return lText.ToString();
		}
	}
}
