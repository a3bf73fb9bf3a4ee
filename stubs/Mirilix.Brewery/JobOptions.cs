// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Conversion options of a page, kept as an XML file:
	/// &lt;folder&gt;/&lt;application&gt;/&lt;name&gt;.xml, the folder being Folder.
	/// </summary>
	public class JobOptions
	{
		public pbCompressionEnu ImageCompression = pbCompressionEnu.pbCompHighFlate;
		public int JpegQuality = 75;
		public int ImageResolution = 300;
		public int ImageAliasingGraphics = 4;
		public int ImageAliasingText = 4;
		/// <summary>
		/// Draws the page with BlendMode and BlendAlpha, so that overlapping lines merge.
		/// </summary>
		public bool LineMergeOn = false;
		public ApBlendModeEnum BlendMode = ApBlendModeEnum.ApBlendModeNormal;
		public double BlendAlpha = 1.0;
		public pbPsOrientationEnu Orient = pbPsOrientationEnu.pbPortrait;
		/// <summary>
		/// Paper height and width in points (72 = 1 inch).
		/// </summary>
		public double Height = 792;
		public double Width = 612;

		private string m_sFileName;

		/// <summary>
		/// Where job options files are kept.
		/// </summary>
		public static string Folder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("Mirilix Software", Path.Combine("Pushbutton PDF", "JobOptions"))); }
		}

		/// <summary>
		/// The options in the file pFullPathFileName; null if there is none.
		/// </summary>
		public static JobOptions Load(string pFullPathFileName)
		{
			if (!File.Exists(pFullPathFileName))
				return null;
			JobOptions opts = new JobOptions();
			opts.m_sFileName = pFullPathFileName;
			opts.Read();
			return opts;
		}

		/// <summary>
		/// The options named pJobOptions of the application pNativeAppName; null if there are none.
		/// </summary>
		public static JobOptions Load(string pNativeAppName, string pJobOptions)
		{
			return Load(Path.Combine(Path.Combine(Folder, pNativeAppName), pJobOptions + ".xml"));
		}

		/// <summary>
		/// The application's options whose name matches pPrinterName best: the same name, else the
		/// longest name that contains or is contained in it. With none, new default options that
		/// Save keeps under pPrinterName.
		/// </summary>
		public static JobOptions FindBest(string pPrinterName, string pNativeAppName)
		{
			string dir = Path.Combine(Folder, pNativeAppName);
			string best = null;
			if (Directory.Exists(dir))
			{
				string printer = pPrinterName.ToLowerInvariant();
				foreach (string file in Directory.GetFiles(dir, "*.xml"))
				{
					string name = Path.GetFileNameWithoutExtension(file).ToLowerInvariant();
					if (name == printer)
					{
						best = file;
						break;
					}
					if ((printer.Contains(name) || name.Contains(printer))
						&& (best == null || name.Length > Path.GetFileNameWithoutExtension(best).Length))
						best = file;
				}
			}
			JobOptions opts = best != null ? Load(best) : null;
			if (opts == null)
			{
				opts = new JobOptions();
				opts.m_sFileName = Path.Combine(dir, pPrinterName + ".xml");
			}
			return opts;
		}

		/// <summary>
		/// Writes the options to their file.
		/// </summary>
		public bool Save()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_sFileName));
				using (XmlTextWriter w = new XmlTextWriter(m_sFileName, Encoding.UTF8))
				{
					w.Formatting = Formatting.Indented;
					w.WriteStartElement("JobOptions");
					w.WriteElementString("ImageCompression", ((int)ImageCompression).ToString());
					w.WriteElementString("JpegQuality", JpegQuality.ToString());
					w.WriteElementString("ImageResolution", ImageResolution.ToString());
					w.WriteElementString("ImageAliasingGraphics", ImageAliasingGraphics.ToString());
					w.WriteElementString("ImageAliasingText", ImageAliasingText.ToString());
					w.WriteElementString("LineMergeOn", LineMergeOn.ToString());
					w.WriteElementString("BlendMode", ((int)BlendMode).ToString());
					w.WriteElementString("BlendAlpha", BlendAlpha.ToString(CultureInfo.InvariantCulture));
					w.WriteElementString("Orient", ((int)Orient).ToString());
					w.WriteElementString("Height", Height.ToString(CultureInfo.InvariantCulture));
					w.WriteElementString("Width", Width.ToString(CultureInfo.InvariantCulture));
					w.WriteEndElement();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the options back from their file, if it exists.
		/// </summary>
		public void Reload()
		{
			if (File.Exists(m_sFileName))
				Read();
		}

		public JobOptions Copy()
		{
			return (JobOptions)MemberwiseClone();
		}

		/// <summary>
		/// Sets BlendMode by its PDF name ("Multiply") and BlendAlpha, and switches them on.
		/// </summary>
		public void SetPageTransparentcy(string pBlendMode, double pAlpha)
		{
			BlendMode = (ApBlendModeEnum)Enum.Parse(typeof(ApBlendModeEnum), "ApBlendMode" + pBlendMode, true);
			BlendAlpha = pAlpha;
			LineMergeOn = true;
		}

		public override string ToString()
		{
			return Path.GetFileNameWithoutExtension(m_sFileName);
		}

		private void Read()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(m_sFileName);
			XmlElement root = doc.DocumentElement;
			ImageCompression = (pbCompressionEnu)int.Parse(Value(root, "ImageCompression", ((int)ImageCompression).ToString()));
			JpegQuality = int.Parse(Value(root, "JpegQuality", JpegQuality.ToString()));
			ImageResolution = int.Parse(Value(root, "ImageResolution", ImageResolution.ToString()));
			ImageAliasingGraphics = int.Parse(Value(root, "ImageAliasingGraphics", ImageAliasingGraphics.ToString()));
			ImageAliasingText = int.Parse(Value(root, "ImageAliasingText", ImageAliasingText.ToString()));
			LineMergeOn = bool.Parse(Value(root, "LineMergeOn", LineMergeOn.ToString()));
			BlendMode = (ApBlendModeEnum)int.Parse(Value(root, "BlendMode", ((int)BlendMode).ToString()));
			BlendAlpha = double.Parse(Value(root, "BlendAlpha", BlendAlpha.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			Orient = (pbPsOrientationEnu)int.Parse(Value(root, "Orient", ((int)Orient).ToString()));
			Height = double.Parse(Value(root, "Height", Height.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			Width = double.Parse(Value(root, "Width", Width.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		}

		private static string Value(XmlElement pRoot, string pName, string pDefault)
		{
			XmlNode node = pRoot.SelectSingleNode(pName);
			return node != null ? node.InnerText : pDefault;
		}

		#region PostScript for the job
		/// <summary>
		/// setpagedevice for the page: its size and, with LineMergeOn, its transparency.
		/// </summary>
		internal string PageSetupPS()
		{
			bool landscape = Orient == pbPsOrientationEnu.pbLandscape;
			string begin = LineMergeOn
				? string.Format(CultureInfo.InvariantCulture, "pop /{0} .setblendmode {1} .setfillconstantalpha {1} .setstrokeconstantalpha", Mark.BlendName(BlendMode), BlendAlpha)
				: "pop";
			return string.Format(CultureInfo.InvariantCulture, "<< /PageSize [{0} {1}] /BeginPage {{ {2} }} >> setpagedevice\n",
				landscape ? Height : Width, landscape ? Width : Height, begin);
		}

		/// <summary>
		/// setdistillerparams for the page's images (pdfwrite only).
		/// </summary>
		internal string DistillerPS()
		{
			bool jpeg = ImageCompression == pbCompressionEnu.pbCompHighJpeg || ImageCompression == pbCompressionEnu.pbCompNormJpeg
				|| ImageCompression == pbCompressionEnu.pbCompHighJpeg12 || ImageCompression == pbCompressionEnu.pbCompNormJpeg12;
			string filter = jpeg ? "/DCTEncode" : "/FlateEncode";
			string mono = ImageCompression == pbCompressionEnu.pbCompHigh ? "/CCITTFaxEncode"
				: (ImageCompression == pbCompressionEnu.pbCompHighRLE || ImageCompression == pbCompressionEnu.pbCompNormRLE) ? "/RunLengthEncode" : "/FlateEncode";
			// JPEG quality 100 gives Distiller's best QFactor (0.15), 0 its lowest (1.3).
			double q = 0.15 + (100 - Math.Max(0, Math.Min(100, JpegQuality))) * 0.0115;
			string dict = string.Format(CultureInfo.InvariantCulture, "<< /QFactor {0:0.###} /Blend 1 /HSamples [1 1 1 1] /VSamples [1 1 1 1] >>", q);
			return string.Format(CultureInfo.InvariantCulture,
				"<< /AutoFilterColorImages false /AutoFilterGrayImages false /ColorImageFilter {0} /GrayImageFilter {0} /MonoImageFilter {1}"
				+ " /ColorImageDict {2} /GrayImageDict {2} /DownsampleColorImages true /DownsampleGrayImages true /DownsampleMonoImages true"
				+ " /ColorImageResolution {3} /GrayImageResolution {3} /MonoImageResolution {3} >> setdistillerparams\n",
				filter, mono, dict, ImageResolution);
		}
		#endregion
	}
}
