// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System;
using System.Globalization;
using System.Text;

namespace Mirilix.Brewery.PDFMark
{
	public enum ApBlendModeEnum
	{
		ApBlendModeNormal = 0,
		ApBlendModeMultiply = 1,
		ApBlendModeScreen = 2,
		ApBlendModeOverlay = 3,
		ApBlendModeDarken = 4,
		ApBlendModeLighten = 5,
		ApBlendModeColorDodge = 6,
		ApBlendModeColorBurn = 7,
		ApBlendModeHardLight = 8,
		ApBlendModeSoftLight = 9,
		ApBlendModeDifference = 10,
		ApBlendModeExclusion = 11,
		ApBlendModeCompatible = 12
	}

	/// <summary>
	/// PDF line cap (J operator).
	/// </summary>
	public enum ApLineCapStyleEnu
	{
		ApLineCapButt = 0,
		ApLineCapRound = 1,
		ApLineCapSquare = 2
	}

	/// <summary>
	/// PDF line join (j operator).
	/// </summary>
	public enum ApLineJoinStyleEnu
	{
		ApLineJoinMiter = 0,
		ApLineJoinRound = 1,
		ApLineJoinBevel = 2
	}

	/// <summary>
	/// PDF text rendering mode (Tr operator).
	/// </summary>
	public enum ApTextRender
	{
		ApTextFill = 0,
		ApTextStroke = 1,
		ApTextFillStroke = 2,
		ApTextInvisible = 3,
		ApTextFillClip = 4,
		ApTextStrokeClip = 5,
		ApTextFillStrokeClip = 6,
		ApTextClip = 7
	}

	/// <summary>
	/// Free text alignment, the annotation's /Q value.
	/// </summary>
	public enum pdfTextAlign
	{
		pdfTextAlignLeft = 0,
		pdfTextAlignCenter = 1,
		pdfTextAlignRight = 2
	}

	/// <summary>
	/// Writing values as pdfmark operands.
	/// </summary>
	public class Mark
	{
		private static int s_nNames = 0;

		/// <summary>
		/// A new pdfmark object name: {brew1}, {brew2}, ...
		/// </summary>
		internal static string NewName()
		{
			return "{brew" + System.Threading.Interlocked.Increment(ref s_nNames) + "}";
		}

		/// <summary>
		/// A text string: the literal string (CLStr), or, when the text holds characters beyond
		/// Latin-1, UTF-16BE hex with a byte order mark.
		/// </summary>
		public static string CSStr(string pText)
		{
			foreach (char c in pText)
				if (c > 255)
					return "<FEFF" + Hex(Encoding.BigEndianUnicode.GetBytes(pText)) + ">";
			return CLStr(pText);
		}

		/// <summary>
		/// A literal string: (text), with \ ( ) and other than printable ASCII escaped (\ddd);
		/// characters beyond Latin-1 become '?'.
		/// </summary>
		public static string CLStr(string pText)
		{
			StringBuilder sb = new StringBuilder("(");
			foreach (char c in pText)
			{
				if (c == '\\' || c == '(' || c == ')')
					sb.Append('\\').Append(c);
				else if (c > 255)
					sb.Append('?');
				else if (c < 32 || c > 126)
					sb.Append('\\').Append(Convert.ToString(c, 8).PadLeft(3, '0'));
				else
					sb.Append(c);
			}
			return sb.Append(')').ToString();
		}

		/// <summary>
		/// A hexadecimal string of the text's Latin-1 bytes: &lt;48656C6C6F&gt;.
		/// </summary>
		public static string CHStr(string pText)
		{
			return "<" + Hex(Encoding.GetEncoding(28591).GetBytes(pText)) + ">";
		}

		internal static string Hex(byte[] pData)
		{
			StringBuilder sb = new StringBuilder(pData.Length * 2 + pData.Length / 40);
			for (int i = 0; i < pData.Length; i++)
			{
				sb.Append(pData[i].ToString("X2"));
				if (i % 40 == 39)
					sb.Append('\n');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Numbers as operands: "1 0 0 1 0 0".
		/// </summary>
		internal static string Num(params double[] pValues)
		{
			StringBuilder sb = new StringBuilder();
			foreach (double v in pValues)
				sb.Append(sb.Length > 0 ? " " : "").Append(v.ToString("0.####", CultureInfo.InvariantCulture));
			return sb.ToString();
		}

		/// <summary>
		/// The PDF name of a blend mode ("Multiply").
		/// </summary>
		internal static string BlendName(ApBlendModeEnum pMode)
		{
			return Enum.IsDefined(typeof(ApBlendModeEnum), pMode) ? pMode.ToString().Substring("ApBlendMode".Length) : "Normal";
		}
	}
}
