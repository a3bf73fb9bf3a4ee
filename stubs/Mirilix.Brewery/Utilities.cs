// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Engine-wide helpers: the converter, temporary names, the settings' registry root.
	/// </summary>
	public class Utilities
	{
		/// <summary>
		/// HKCU root of the conversion settings; an application's settings are under BrewReg + its name.
		/// </summary>
		public const string BrewReg = @"Software\Mirilix Software\Pushbutton PDF\Brewery\";

		private AConverter m_oConverter = new AConverter();

		public AConverter Converter { get { return m_oConverter; } }

		public string Version { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }

		/// <summary>
		/// A new name in the temporary folder, without extension; no file is made.
		/// </summary>
		public static string GetTempFile()
		{
			return Path.Combine(Path.GetTempPath(), "brew" + Guid.NewGuid().ToString("N").Substring(0, 12));
		}

		/// <summary>
		/// Image resolutions (dpi) offered for the conversion, as strings.
		/// </summary>
		public static ArrayList GetResolutions()
		{
			return new ArrayList(new string[] { "72", "96", "150", "200", "300", "400", "600", "1200" });
		}
	}

	/// <summary>
	/// The converter: the output types and colour depths it offers, and the Ghostscript run.
	/// </summary>
	public class AConverter
	{
		public const string GS_PATH = "gs";

		private static readonly pbFileTypeEnu[] s_aTypes = { pbFileTypeEnu.pbFilePDF, pbFileTypeEnu.pbFileTIFF, pbFileTypeEnu.pbFilePNG, pbFileTypeEnu.pbFileJPEG, pbFileTypeEnu.pbFileBMP };
		// Ghostscript device per type and colour depth (index = pbColorDepthEnu); null = not available.
		private static readonly string[][] s_aDevices = {
			new string[] { null, "pdfwrite", null, null, "pdfwrite" },
			new string[] { "tiffg4", "tiffgray", null, null, "tiff24nc" },
			new string[] { "pngmono", "pnggray", "png16", "png256", "png16m" },
			new string[] { null, "jpeggray", null, null, "jpeg" },
			new string[] { "bmpmono", "bmpgray", "bmp16", "bmp256", "bmp16m" } };

		private Hashtable m_oExt = new Hashtable();
		private Hashtable m_oDesc = new Hashtable();
		private Hashtable m_oDepthNames = new Hashtable();
		private string m_sError = "";

		public AConverter()
		{
			string[] ext = { ".pdf", ".tif", ".png", ".jpg", ".bmp" };
			string[] desc = { "Portable Document Format", "TIFF image file", "PNG image file", "JPEG image file", "BMP image file" };
			for (int i = 0; i < s_aTypes.Length; i++)
			{
				m_oExt[s_aTypes[i]] = ext[i];
				m_oDesc[s_aTypes[i]] = desc[i];
			}
			string[] depth = { "Monochrome", "Grayscale", "16 Colors", "256 Colors", "24 Bit Color" };
			for (int i = 0; i < depth.Length; i++)
				m_oDepthNames[(pbColorDepthEnu)i] = depth[i];
		}

		public pbFileTypeEnu[] SupportedFileTypes { get { return s_aTypes; } }

		/// <summary>
		/// pbFileTypeEnu to its extension (".pdf").
		/// </summary>
		public Hashtable FileExtMap { get { return m_oExt; } }

		/// <summary>
		/// pbFileTypeEnu to its description.
		/// </summary>
		public Hashtable FileTypeDesc { get { return m_oDesc; } }

		/// <summary>
		/// pbColorDepthEnu to its name.
		/// </summary>
		public Hashtable ColorDepthNameMap { get { return m_oDepthNames; } }

		/// <summary>
		/// What went wrong in the last failed conversion.
		/// </summary>
		public string ErrorDescription { get { return m_sError; } set { m_sError = value; } }

		public bool IsColorDepthAvail(pbFileTypeEnu pType, pbColorDepthEnu pDepth)
		{
			return Device(pType, pDepth) != null;
		}

		internal string Device(pbFileTypeEnu pType, pbColorDepthEnu pDepth)
		{
			int t = (int)pType, d = (int)pDepth;
			if (t < 0 || t >= s_aDevices.Length || d < 0 || d > 4)
				return null;
			return s_aDevices[t][d];
		}

		/// <summary>
		/// The type whose extension (".pdf"), description or number ("0") is pValue.
		/// </summary>
		internal bool FindFileType(string pValue, out pbFileTypeEnu pType)
		{
			int n;
			foreach (pbFileTypeEnu t in s_aTypes)
			{
				pType = t;
				if (string.Equals((string)m_oExt[t], pValue, StringComparison.OrdinalIgnoreCase)
					|| string.Equals((string)m_oDesc[t], pValue, StringComparison.OrdinalIgnoreCase)
					|| (int.TryParse(pValue, out n) && n == (int)t))
					return true;
			}
			pType = pbFileTypeEnu.pbFilePDF;
			return false;
		}

		/// <summary>
		/// pDepth if the type offers it, else the deepest one it offers.
		/// </summary>
		internal pbColorDepthEnu BestColorDepth(pbFileTypeEnu pType, pbColorDepthEnu pDepth)
		{
			if (IsColorDepthAvail(pType, pDepth))
				return pDepth;
			for (int d = 4; d > 0; d--)
				if (IsColorDepthAvail(pType, (pbColorDepthEnu)d))
					return (pbColorDepthEnu)d;
			return pbColorDepthEnu.cMonochrome;
		}

		/// <summary>
		/// Runs Ghostscript; false with ErrorDescription set when it could not run or failed.
		/// Throws System.ComponentModel.Win32Exception when Ghostscript is not installed.
		/// </summary>
		internal bool Run(string pArguments)
		{
			ProcessStartInfo psi = new ProcessStartInfo(GS_PATH, pArguments);
			psi.UseShellExecute = false;
			psi.CreateNoWindow = true;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			StringBuilder output = new StringBuilder();
			using (Process p = new Process())
			{
				p.StartInfo = psi;
				p.OutputDataReceived += delegate(object s, DataReceivedEventArgs e) { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				p.ErrorDataReceived += delegate(object s, DataReceivedEventArgs e) { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				p.Start();
				p.BeginOutputReadLine();
				p.BeginErrorReadLine();
				p.WaitForExit();
				if (p.ExitCode == 0)
					return true;
				m_sError = GS_PATH + " exit code " + p.ExitCode + ": " + output.ToString().Trim();
				return false;
			}
		}
	}
}
