// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System.Globalization;

namespace Mirilix.Brewery
{
	/// <summary>
	/// A colour with components from 0 to 1.
	/// </summary>
	public class RGBColor
	{
		public double Red, Green, Blue;

		/// <summary>
		/// From 0xRRGGBB (0xFF0000 is red).
		/// </summary>
		public RGBColor(int pRGB) : this(((pRGB >> 16) & 0xFF) / 255.0, ((pRGB >> 8) & 0xFF) / 255.0, (pRGB & 0xFF) / 255.0)
		{
		}

		public RGBColor(double pRed, double pGreen, double pBlue)
		{
			Red = pRed;
			Green = pGreen;
			Blue = pBlue;
		}

		/// <summary>
		/// "r g b" as PDF and PostScript operands.
		/// </summary>
		internal string Operands()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###}", Red, Green, Blue);
		}
	}
}
