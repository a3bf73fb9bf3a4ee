// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace AutoCAD
{
	/// <summary>
	/// A layout (Model or a paper layout) with its plot settings. Paper sizes and margins are in
	/// millimetres, the plot origin too; the window to plot is in drawing units.
	/// </summary>
	public class AcadLayout
	{
		private AcadDocument		m_oDoc;
		private string				m_sName;
		private int					m_nTabOrder;
		private AcadBlock			m_oBlock;
		private double				m_dWidth;
		private double				m_dHeight;
		private string				m_sMedia;
		private AcPlotPaperUnits	m_eUnits;
		private string				m_sConfigName = "None";
		private AcPlotType			m_ePlotType;
		private AcPlotRotation		m_eRotation = AcPlotRotation.ac0degrees;
		private AcPlotScale			m_eStandardScale;
		private double[]			m_dOrigin = new double[2];
		private double				m_dNumer = 1;
		private double				m_dDenom = 1;
		private double[]			m_dWindow = new double[4];
		private double[]			m_dMargins = new double[4];
		private string				m_sViewToPlot = "";
		private string				m_sStyleSheet = "";
		private Hashtable			m_oFlags = new Hashtable();

		// The paper to drawing ratio of each AcPlotScale after acScaleToFit.
		private static readonly double[] s_dStandardRatio = new double[] { 0,
			1 / 1536.0, 1 / 768.0, 1 / 384.0, 1 / 192.0, 1 / 128.0, 1 / 96.0, 1 / 64.0, 1 / 48.0, 1 / 32.0,
			1 / 24.0, 1 / 16.0, 1 / 12.0, 1 / 4.0, 1 / 2.0, 1, 1, 1 / 2.0, 1 / 4.0, 1 / 8.0, 1 / 10.0,
			1 / 16.0, 1 / 20.0, 1 / 30.0, 1 / 40.0, 1 / 50.0, 1 / 100.0, 2, 4, 8, 10, 100 };

		private static ArrayList s_oMediaTable = null;

		internal AcadLayout(AcadDocument pDoc, string pName, int pTabOrder, double pWidth, double pHeight, string pUnits, string pMedia)
		{
			if (pUnits != "inches" && pUnits != "mm")
				throw new FormatException("units are inches or mm");
			m_oDoc = pDoc;
			m_sName = pName;
			m_nTabOrder = pTabOrder;
			m_eUnits = pUnits == "inches" ? AcPlotPaperUnits.acInches : AcPlotPaperUnits.acMillimeters;
			m_dWidth = pWidth * Unit;
			m_dHeight = pHeight * Unit;
			m_sMedia = pMedia;
			m_oBlock = pDoc.Block(pName);
			m_oBlock.m_oLayout = this;
			m_ePlotType = ModelType ? AcPlotType.acDisplay : AcPlotType.acLayout;
			m_eStandardScale = ModelType ? AcPlotScale.acScaleToFit : AcPlotScale.ac1_1;
			foreach (string lFlag in new string[] { "CenterPlot", "PlotHidden", "ShowPlotStyles", "PlotViewportsFirst", "ScaleLineweights", "PlotViewportBorders" })
				m_oFlags[lFlag] = false;
			foreach (string lFlag in new string[] { "UseStandardScale", "PlotWithPlotStyles", "PlotWithLineweights" })
				m_oFlags[lFlag] = true;
		}

		/// <summary>A plot setting from the drawing description file (see AcadDocument).</summary>
		internal void Load(string pKey, string[] p)
		{
			switch (pKey)
			{
				case "ConfigName":			m_sConfigName = p[3]; break;
				case "StyleSheet":			m_sStyleSheet = p[3]; break;
				case "ViewToPlot":			m_sViewToPlot = p[3]; break;
				case "PlotType":			m_ePlotType = (AcPlotType)Enum.Parse(typeof(AcPlotType), p[3]); break;
				case "PlotRotation":		m_eRotation = (AcPlotRotation)Enum.Parse(typeof(AcPlotRotation), p[3]); break;
				case "StandardScale":		m_eStandardScale = (AcPlotScale)Enum.Parse(typeof(AcPlotScale), p[3]); break;
				case "PlotOrigin":			m_dOrigin = new double[] { AcadDocument.Num(p[3]), AcadDocument.Num(p[4]) }; break;
				case "CustomScale":			SetCustomScale(AcadDocument.Num(p[3]), AcadDocument.Num(p[4])); break;
				case "WindowToPlot":		m_dWindow = new double[] { AcadDocument.Num(p[3]), AcadDocument.Num(p[4]), AcadDocument.Num(p[5]), AcadDocument.Num(p[6]) }; break;
				case "PaperMargins":		m_dMargins = new double[] { AcadDocument.Num(p[3]), AcadDocument.Num(p[4]), AcadDocument.Num(p[5]), AcadDocument.Num(p[6]) }; break;
				default:
					if (!m_oFlags.ContainsKey(pKey))
						throw new FormatException("unknown plot setting " + pKey);
					m_oFlags[pKey] = p[3] == "1" || string.Compare(p[3], "true", true) == 0;
					break;
			}
		}

		public string Name
		{
			get { return m_sName; }
		}

		public int TabOrder
		{
			get { return m_nTabOrder; }
		}

		/// <summary>True for Model (tab order 0).</summary>
		public bool ModelType
		{
			get { return m_nTabOrder == 0; }
		}

		public AcadBlock Block
		{
			get { return m_oBlock; }
		}

		/// <summary>The drawing the layout belongs to.</summary>
		public AcadDocument Database
		{
			get { return m_oDoc; }
		}

		/// <summary>The plot device: "None" or one of GetPlotDeviceNames.</summary>
		public string ConfigName
		{
			get { return m_sConfigName; }
			set
			{
				if (value != "None" && Array.IndexOf((string[])GetPlotDeviceNames(), value) < 0)
					throw new ArgumentException("No plot device " + value);
				m_sConfigName = value;
			}
		}

		/// <summary>The media; setting one of GetCanonicalMediaNames gives the layout its paper size.</summary>
		public string CanonicalMediaName
		{
			get { return m_sMedia; }
			set
			{
				MediaSize lMedia = FindMedia(value);
				m_sMedia = value;
				m_dWidth = lMedia.Width;
				m_dHeight = lMedia.Height;
			}
		}

		public AcPlotRotation PlotRotation
		{
			get { return m_eRotation; }
			set { m_eRotation = value; }
		}

		public AcPlotType PlotType
		{
			get { return m_ePlotType; }
			set { m_ePlotType = value; }
		}

		public AcPlotPaperUnits PaperUnits
		{
			get { return m_eUnits; }
			set { m_eUnits = value; }
		}

		public AcPlotScale StandardScale
		{
			get { return m_eStandardScale; }
			set { m_eStandardScale = value; }
		}

		/// <summary>The plot offset from the printable area's lower-left corner, X and Y in millimetres.</summary>
		public object PlotOrigin
		{
			get { return m_dOrigin.Clone(); }
			set { m_dOrigin = Point((Array)value, 2); }
		}

		/// <summary>The view that acView plots; the drawing must have it.</summary>
		public string ViewToPlot
		{
			get { return m_sViewToPlot; }
			set
			{
				if (value != "")
					m_oDoc.Views.Item(value);
				m_sViewToPlot = value;
			}
		}

		public string StyleSheet
		{
			get { return m_sStyleSheet; }
			set { m_sStyleSheet = value; }
		}

		/// <summary>Kept with the settings; the stand-in's plot always places the area at PlotOrigin.</summary>
		public bool CenterPlot
		{
			get { return (bool)m_oFlags["CenterPlot"]; }
			set { m_oFlags["CenterPlot"] = value; }
		}

		public bool UseStandardScale
		{
			get { return (bool)m_oFlags["UseStandardScale"]; }
			set { m_oFlags["UseStandardScale"] = value; }
		}

		public bool PlotWithPlotStyles
		{
			get { return (bool)m_oFlags["PlotWithPlotStyles"]; }
			set { m_oFlags["PlotWithPlotStyles"] = value; }
		}

		public bool ShowPlotStyles
		{
			get { return (bool)m_oFlags["ShowPlotStyles"]; }
			set { m_oFlags["ShowPlotStyles"] = value; }
		}

		public bool PlotHidden
		{
			get { return (bool)m_oFlags["PlotHidden"]; }
			set { m_oFlags["PlotHidden"] = value; }
		}

		public bool PlotViewportsFirst
		{
			get { return (bool)m_oFlags["PlotViewportsFirst"]; }
			set { m_oFlags["PlotViewportsFirst"] = value; }
		}

		public bool PlotWithLineweights
		{
			get { return (bool)m_oFlags["PlotWithLineweights"]; }
			set { m_oFlags["PlotWithLineweights"] = value; }
		}

		public bool ScaleLineweights
		{
			get { return (bool)m_oFlags["ScaleLineweights"]; }
			set { m_oFlags["ScaleLineweights"] = value; }
		}

		public bool PlotViewportBorders
		{
			get { return (bool)m_oFlags["PlotViewportBorders"]; }
			set { m_oFlags["PlotViewportBorders"] = value; }
		}

		/// <summary>The paper size in millimetres, as the media has it (not rotated).</summary>
		public void GetPaperSize(out double Width, out double Height)
		{
			Width = m_dWidth;
			Height = m_dHeight;
		}

		/// <summary>
		/// The scale, paper units to drawing units. With a standard scale it is that scale's ratio
		/// over 1; scale to fit gives the ratio that fits the plot area on the printable paper.
		/// </summary>
		public void GetCustomScale(out double Numerator, out double Denominator)
		{
			Numerator = UseStandardScale ? Ratio() : m_dNumer;
			Denominator = UseStandardScale ? 1 : m_dDenom;
		}

		public void SetCustomScale(double Numerator, double Denominator)
		{
			if (Numerator <= 0 || Denominator <= 0)
				throw new ArgumentException("A scale is positive.");
			m_dNumer = Numerator;
			m_dDenom = Denominator;
		}

		public void GetWindowToPlot(out object LowerLeft, out object UpperRight)
		{
			LowerLeft = new double[] { m_dWindow[0], m_dWindow[1] };
			UpperRight = new double[] { m_dWindow[2], m_dWindow[3] };
		}

		public void SetWindowToPlot(object LowerLeft, object UpperRight)
		{
			double[] lLow = Point((Array)LowerLeft, 2);
			double[] lHigh = Point((Array)UpperRight, 2);
			m_dWindow = new double[] { lLow[0], lLow[1], lHigh[0], lHigh[1] };
		}

		/// <summary>The unprintable margins in millimetres: left and bottom, right and top.</summary>
		public void GetPaperMargins(out object LowerLeft, out object UpperRight)
		{
			LowerLeft = new double[] { m_dMargins[0], m_dMargins[1] };
			UpperRight = new double[] { m_dMargins[2], m_dMargins[3] };
		}

		/// <summary>The plot devices: the .pc3 files in the printer configuration folder.</summary>
		public object GetPlotDeviceNames()
		{
			return FileNames(m_oDoc.Application.Preferences.Files.PrinterConfigPath, new string[] { "*.pc3" });
		}

		/// <summary>The plot style tables: the .ctb and .stb files in the plot styles folder.</summary>
		public object GetPlotStyleTableNames()
		{
			return FileNames(m_oDoc.Application.Preferences.Files.PrinterStyleSheetPath, new string[] { "*.ctb", "*.stb" });
		}

		/// <summary>The devices are read from their folder at each call: nothing is kept to refresh.</summary>
		public void RefreshPlotDeviceInfo()
		{
		}

		/// <summary>The canonical names of the stand-in's media table.</summary>
		public object GetCanonicalMediaNames()
		{
			string[] lNames = new string[MediaTable.Count];
			for (int i = 0; i < lNames.Length; i++)
				lNames[i] = ((MediaSize)MediaTable[i]).Name;
			return lNames;
		}

		public string GetLocaleMediaName(string Name)
		{
			return FindMedia(Name).LocaleName;
		}

		/// <summary>Millimetres per paper unit.</summary>
		internal double Unit
		{
			get { return m_eUnits == AcPlotPaperUnits.acInches ? 25.4 : 1.0; }
		}

		/// <summary>Paper units per drawing unit in a plot.</summary>
		internal double Ratio()
		{
			if (!UseStandardScale)
				return m_dNumer / m_dDenom;
			if (m_eStandardScale != AcPlotScale.acScaleToFit)
				return s_dStandardRatio[(int)m_eStandardScale];
			double[] a = PlotArea();
			double lWidth = Math.Abs(a[2] - a[0]), lHeight = Math.Abs(a[3] - a[1]);
			if (lWidth == 0 || lHeight == 0)
				return 1;
			return Math.Min((m_dWidth - m_dMargins[0] - m_dMargins[2]) / Unit / lWidth,
				(m_dHeight - m_dMargins[1] - m_dMargins[3]) / Unit / lHeight);
		}

		/// <summary>
		/// What a plot of this layout shows (X1, Y1, X2, Y2 in drawing units); the plot puts X1, Y1
		/// at the plot origin. The plain view (acDisplay) shows from the origin to the extents.
		/// </summary>
		internal double[] PlotArea()
		{
			switch (m_ePlotType)
			{
				case AcPlotType.acWindow:
					return (double[])m_dWindow.Clone();
				case AcPlotType.acLimits:
					return (double[])m_oDoc.Limits;
				case AcPlotType.acView:
					AcadView lView = m_oDoc.Views.Item(m_sViewToPlot);
					double[] c = (double[])lView.Center;
					return new double[] { c[0] - lView.Width / 2, c[1] - lView.Height / 2, c[0] + lView.Width / 2, c[1] + lView.Height / 2 };
				case AcPlotType.acExtents:
					return m_oDoc.Extents(m_oBlock);
				case AcPlotType.acLayout:
					return new double[] { 0, 0, m_dWidth / Unit, m_dHeight / Unit };
				default:
					double[] e = m_oDoc.Extents(m_oBlock);
					return new double[] { 0, 0, e[2], e[3] };
			}
		}

		private static double[] Point(Array pPoint, int pLength)
		{
			double[] lPoint = new double[pLength];
			for (int i = 0; i < pLength; i++)
				lPoint[i] = Convert.ToDouble(pPoint.GetValue(i));
			return lPoint;
		}

		private static string[] FileNames(string pFolder, string[] pPatterns)
		{
			ArrayList lNames = new ArrayList();
			if (Directory.Exists(pFolder))
			{
				foreach (string lPattern in pPatterns)
				{
					foreach (string lFile in Directory.GetFiles(pFolder, lPattern))
						lNames.Add(Path.GetFileName(lFile));
				}
			}
			lNames.Sort(StringComparer.OrdinalIgnoreCase);
			return (string[])lNames.ToArray(typeof(string));
		}

		private class MediaSize
		{
			public string Name;
			public string LocaleName;
			public double Width;
			public double Height;
		}

		private static MediaSize FindMedia(string pName)
		{
			foreach (MediaSize lMedia in MediaTable)
			{
				if (lMedia.Name == pName)
					return lMedia;
			}
			throw new ArgumentException("No media " + pName);
		}

		/// <summary>
		/// The stand-in's media table: ANSI, ARCH and ISO sheets, each upright and across, named as
		/// AutoCAD names them (e.g. ISO_A4_(210.00_x_297.00_MM), locale name ISO A4 (210.00 x 297.00 MM)).
		/// </summary>
		private static ArrayList MediaTable
		{
			get
			{
				if (s_oMediaTable == null)
				{
					s_oMediaTable = new ArrayList();
					AddSheet("ANSI_A", 8.5, 11, true);
					AddSheet("ANSI_B", 11, 17, true);
					AddSheet("ANSI_C", 17, 22, true);
					AddSheet("ANSI_D", 22, 34, true);
					AddSheet("ANSI_E", 34, 44, true);
					AddSheet("ARCH_C", 18, 24, true);
					AddSheet("ARCH_D", 24, 36, true);
					AddSheet("ARCH_E", 36, 48, true);
					AddSheet("ARCH_E1", 30, 42, true);
					AddSheet("ISO_A0", 841, 1189, false);
					AddSheet("ISO_A1", 594, 841, false);
					AddSheet("ISO_A2", 420, 594, false);
					AddSheet("ISO_A3", 297, 420, false);
					AddSheet("ISO_A4", 210, 297, false);
				}
				return s_oMediaTable;
			}
		}

		private static void AddSheet(string pName, double pShort, double pLong, bool pInches)
		{
			AddMedia(pName, pShort, pLong, pInches);
			AddMedia(pName, pLong, pShort, pInches);
		}

		private static void AddMedia(string pName, double pWidth, double pHeight, bool pInches)
		{
			MediaSize lMedia = new MediaSize();
			lMedia.Name = pName + "_(" + pWidth.ToString("0.00", CultureInfo.InvariantCulture) + "_x_"
				+ pHeight.ToString("0.00", CultureInfo.InvariantCulture) + (pInches ? "_Inches)" : "_MM)");
			lMedia.LocaleName = lMedia.Name.Replace('_', ' ');
			lMedia.Width = pWidth * (pInches ? 25.4 : 1);
			lMedia.Height = pHeight * (pInches ? 25.4 : 1);
			s_oMediaTable.Add(lMedia);
		}
	}
}
