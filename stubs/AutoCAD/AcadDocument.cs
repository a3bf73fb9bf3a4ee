// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
//
// The drawing description file (.dwd): the stand-in's plain drawing, one item a line.
// Fields are separated by blanks; a field with blanks is put in double quotes ("" inside quotes is
// one quote). Blank lines and lines starting with # are comments. Numbers use a dot. Sizes and
// coordinates are drawing units except where a line says otherwise.
//
//   layout NAME TABORDER WIDTH HEIGHT UNITS MEDIA
//       A layout: tab order 0 is Model (every drawing lists it), paper layouts 1, 2, ...;
//       the paper WIDTH and HEIGHT in UNITS (inches or mm); MEDIA its canonical media name.
//       The layout's block has the layout's name.
//   plot LAYOUT KEY VALUE...
//       One plot setting of a layout (after its layout line). KEY is the AcadLayout member:
//       ConfigName NAME, StyleSheet NAME, ViewToPlot NAME,
//       PlotType T (acDisplay, acExtents, acLimits, acView, acWindow, acLayout or its number),
//       PlotRotation R (ac0degrees..ac270degrees or 0..3), StandardScale S (AcPlotScale or number),
//       CenterPlot, UseStandardScale, PlotWithPlotStyles, ShowPlotStyles, PlotHidden,
//       PlotViewportsFirst, PlotWithLineweights, ScaleLineweights, PlotViewportBorders (1/0),
//       PlotOrigin X Y (mm), CustomScale NUMERATOR DENOMINATOR, WindowToPlot X1 Y1 X2 Y2,
//       PaperMargins LEFT BOTTOM RIGHT TOP (mm).
//   view NAME CX CY WIDTH HEIGHT
//       A named view: centre, width and height.
//   entity BLOCK OBJECTNAME X1 Y1 X2 Y2 [INSERTED]
//       An entity of a block (a layout's name for a layout's entities): its object name
//       (AcDbLine, AcDbText, AcDbMText, AcDbViewport, AcDbBlockReference, ...) and bounding box.
//       An AcDbBlockReference names the block it inserts.
//   hyperlink URL[|DESCRIPTION|SUBLOCATION]
//       A hyperlink of the entity above; only the URL is kept.
//   attribute TAG TEXT
//   constant TAG TEXT
//       An attribute or constant attribute of the block reference above.
//   var NAME VALUE
//       A system variable: X,Y[,Z] is a point, an integer a short, else a real or text.
//       CTAB names the layout active at open. LOGINNAME (the user's login) and BackgroundPlot (2)
//       are there when the file does not give them.
//   limits X1 Y1 X2 Y2
//       The drawing limits (0 0 12 9 when not given).
//   xdata APPNAME CODE VALUE CODE VALUE...
//       The extended data registered under APPNAME (CODE 1000 for a string). Saving the
//       drawing rewrites these lines from the current data, after the other lines, which stay
//       as they were.

using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace AutoCAD
{
	/// <summary>
	/// A drawing, read from a drawing description file (the format is at the top of this file).
	/// </summary>
	public class AcadDocument
	{
		private AcadApplication		m_oApp;
		private string				m_sFullName;
		private ArrayList			m_oLines;
		private AcadLayouts			m_oLayouts = new AcadLayouts();
		private AcadViews			m_oViews = new AcadViews();
		internal AcadBlocks			m_oBlocks = new AcadBlocks();
		private Hashtable			m_oVars = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private double[]			m_dLimits = new double[] { 0, 0, 12, 9 };
		private AcadDictionaries	m_oDictionaries = new AcadDictionaries();
		private AcadLayout			m_oActiveLayout = null;
		private AcadLayout			m_oLastPaperLayout = null;
		private bool				m_bMSpace = false;
		private AcWindowState		m_eWindowState = AcWindowState.acNorm;
		private AcadUtility			m_oUtility = new AcadUtility();
		private AcadPlot			m_oPlot;

		internal AcadDocument(AcadApplication pApp, string pFullName)
		{
			m_oApp = pApp;
			m_sFullName = pFullName;
			m_oPlot = new AcadPlot(this);
			m_oVars["LOGINNAME"] = Environment.UserName;
			m_oVars["BackgroundPlot"] = (short)2;
			m_oLines = new ArrayList(File.ReadAllLines(pFullName));

			AcadEntity lLast = null;
			string lActive = null;
			for (int i = 0; i < m_oLines.Count; i++)
			{
				string[] p = Split((string)m_oLines[i]);
				if (p.Length == 0 || p[0].StartsWith("#"))
					continue;
				try
				{
					switch (p[0])
					{
						case "layout":
							m_oLayouts.m_oItems.Add(new AcadLayout(this, p[1], int.Parse(p[2], CultureInfo.InvariantCulture),
								Num(p[3]), Num(p[4]), p[5], p[6]));
							break;
						case "plot":
							m_oLayouts.Item(p[1]).Load(p[2], p);
							break;
						case "view":
							m_oViews.m_oItems.Add(new AcadView(p[1], Num(p[2]), Num(p[3]), Num(p[4]), Num(p[5])));
							break;
						case "entity":
							double[] lBox = new double[] { Num(p[3]), Num(p[4]), Num(p[5]), Num(p[6]) };
							lLast = p[2] == "AcDbBlockReference" ? new AcadBlockReference(lBox, p[7]) : new AcadEntity(p[2], lBox);
							Block(p[1]).m_oEntities.Add(lLast);
							break;
						case "hyperlink":
							lLast.Hyperlinks.m_oItems.Add(new AcadHyperlink(p[1].Split('|')[0]));
							break;
						case "attribute":
							((AcadBlockReference)lLast).m_oAttributes.Add(new AcadAttributeReference(p[1], p[2]));
							break;
						case "constant":
							((AcadBlockReference)lLast).m_oConstants.Add(new AcadAttributeReference(p[1], p[2]));
							break;
						case "var":
							if (string.Compare(p[1], "CTAB", true) == 0)
								lActive = p[2];
							else
								m_oVars[p[1]] = Value(p[2]);
							break;
						case "limits":
							m_dLimits = new double[] { Num(p[1]), Num(p[2]), Num(p[3]), Num(p[4]) };
							break;
						case "xdata":
							m_oDictionaries.Load(p);
							break;
						default:
							throw new FormatException("unknown line");
					}
				}
				catch (Exception e)
				{
					throw new FormatException(pFullName + " line " + (i + 1) + ": " + e.Message, e);
				}
			}

			foreach (AcadLayout lLayout in m_oLayouts)
			{
				if (!lLayout.ModelType && (m_oLastPaperLayout == null || lLayout.TabOrder < m_oLastPaperLayout.TabOrder))
					m_oLastPaperLayout = lLayout;
			}
			ActiveLayout = lActive != null ? m_oLayouts.Item(lActive) : (ModelLayout != null ? ModelLayout : m_oLayouts.Item(0));
		}

		public AcadApplication Application
		{
			get { return m_oApp; }
		}

		public string FullName
		{
			get { return m_sFullName; }
		}

		public string Name
		{
			get { return Path.GetFileName(m_sFullName); }
		}

		public bool Active
		{
			get { return m_oApp.ActiveDocument == this; }
		}

		/// <summary>The stand-in draws no window: 0, the desktop.</summary>
		public int HWND
		{
			get { return 0; }
		}

		public AcWindowState WindowState
		{
			get { return m_eWindowState; }
			set { m_eWindowState = value; }
		}

		public AcadLayouts Layouts
		{
			get { return m_oLayouts; }
		}

		public AcadViews Views
		{
			get { return m_oViews; }
		}

		public AcadBlocks Blocks
		{
			get { return m_oBlocks; }
		}

		/// <summary>The Model layout's block.</summary>
		public AcadBlock ModelSpace
		{
			get { return ModelLayout.Block; }
		}

		public AcadLayout ActiveLayout
		{
			get { return m_oActiveLayout; }
			set
			{
				m_oActiveLayout = value;
				if (!value.ModelType)
					m_oLastPaperLayout = value;
				m_oVars["CTAB"] = value.Name;
			}
		}

		/// <summary>
		/// Model space on the Model layout, paper space on the others. Switching to paper space goes
		/// to the paper layout that was active last; switching to model space goes to Model.
		/// </summary>
		public AcActiveSpace ActiveSpace
		{
			get { return m_oActiveLayout.ModelType ? AcActiveSpace.acModelSpace : AcActiveSpace.acPaperSpace; }
			set
			{
				if (value == AcActiveSpace.acModelSpace)
					ActiveLayout = ModelLayout;
				else if (m_oActiveLayout.ModelType && m_oLastPaperLayout != null)
					ActiveLayout = m_oLastPaperLayout;
			}
		}

		/// <summary>Whether a paper layout works in model space through a viewport.</summary>
		public bool MSpace
		{
			get { return m_bMSpace; }
			set { m_bMSpace = value; }
		}

		/// <summary>The limits: lower-left X, Y and upper-right X, Y.</summary>
		public object Limits
		{
			get { return m_dLimits.Clone(); }
		}

		public AcadUtility Utility
		{
			get { return m_oUtility; }
		}

		public AcadPlot Plot
		{
			get { return m_oPlot; }
		}

		public AcadDictionaries Dictionaries
		{
			get { return m_oDictionaries; }
		}

		public object GetVariable(string Name)
		{
			if (!m_oVars.ContainsKey(Name))
				throw new ArgumentException("No system variable " + Name);
			object lValue = m_oVars[Name];
			return lValue is Array ? ((Array)lValue).Clone() : lValue;
		}

		/// <summary>Sets a system variable the drawing has; CTAB makes the named layout active.</summary>
		public void SetVariable(string Name, object Value)
		{
			if (!m_oVars.ContainsKey(Name))
				throw new ArgumentException("No system variable " + Name);
			if (string.Compare(Name, "CTAB", true) == 0)
				ActiveLayout = m_oLayouts.Item(Value);
			else
				m_oVars[Name] = Value;
		}

		/// <summary>Regenerates the drawing: EXTMIN and EXTMAX become the extents of the active layout's entities.</summary>
		public void Regen(AcRegenType WhichViewports)
		{
			if (m_oActiveLayout.Block.m_oEntities.Count > 0)
			{
				double[] e = Extents(m_oActiveLayout.Block);
				m_oVars["EXTMIN"] = new double[] { e[0], e[1], 0 };
				m_oVars["EXTMAX"] = new double[] { e[2], e[3], 0 };
			}
		}

		/// <summary>
		/// Audits the drawing: a block reference to a block the drawing does not have is an error;
		/// fixing erases it. The report goes to the command line (the console).
		/// </summary>
		public void AuditInfo(bool FixErr)
		{
			int lFound = 0, lFixed = 0;
			foreach (AcadBlock lBlock in m_oBlocks)
			{
				for (int i = lBlock.m_oEntities.Count - 1; i >= 0; i--)
				{
					AcadBlockReference lRef = lBlock.m_oEntities[i] as AcadBlockReference;
					if (lRef != null && m_oBlocks.Find(lRef.Name) == null)
					{
						lFound++;
						if (FixErr)
						{
							lBlock.m_oEntities.RemoveAt(i);
							lFixed++;
						}
					}
				}
			}
			Console.Out.WriteLine("Total errors found " + lFound + " fixed " + lFixed);
		}

		/// <summary>
		/// Closes the drawing. With SaveChanges true it is saved first, to FileName when that is a
		/// name, else to its own file, and EndSave is raised.
		/// </summary>
		public void Close(object SaveChanges, object FileName)
		{
			if (SaveChanges is bool && (bool)SaveChanges)
			{
				if (FileName is string)
					m_sFullName = Path.GetFullPath((string)FileName);
				Save();
				m_oApp.OnEndSave(m_sFullName);
			}
			m_oApp.m_oDocuments.Remove(this);
		}

		private void Save()
		{
			ArrayList lLines = new ArrayList();
			foreach (string lLine in m_oLines)
			{
				string[] p = Split(lLine);
				if (p.Length == 0 || p[0] != "xdata")
					lLines.Add(lLine);
			}
			m_oDictionaries.Save(lLines);
			File.WriteAllLines(m_sFullName, (string[])lLines.ToArray(typeof(string)));
			m_oLines = lLines;
		}

		internal AcadLayout ModelLayout
		{
			get
			{
				foreach (AcadLayout lLayout in m_oLayouts)
				{
					if (lLayout.ModelType)
						return lLayout;
				}
				return null;
			}
		}

		/// <summary>The block of that name, added when the drawing has none.</summary>
		internal AcadBlock Block(string pName)
		{
			AcadBlock lBlock = m_oBlocks.Find(pName);
			if (lBlock == null)
			{
				lBlock = new AcadBlock(pName);
				m_oBlocks.m_oItems.Add(lBlock);
			}
			return lBlock;
		}

		/// <summary>
		/// The extents of a block's entities (X1, Y1, X2, Y2); EXTMIN and EXTMAX (or zeros) when it has none.
		/// </summary>
		internal double[] Extents(AcadBlock pBlock)
		{
			if (pBlock.m_oEntities.Count == 0)
			{
				double[] lMin = m_oVars.ContainsKey("EXTMIN") ? (double[])m_oVars["EXTMIN"] : new double[2];
				double[] lMax = m_oVars.ContainsKey("EXTMAX") ? (double[])m_oVars["EXTMAX"] : new double[2];
				return new double[] { lMin[0], lMin[1], lMax[0], lMax[1] };
			}
			double[] e = new double[] { double.MaxValue, double.MaxValue, double.MinValue, double.MinValue };
			foreach (AcadEntity lEntity in pBlock.m_oEntities)
			{
				e[0] = Math.Min(e[0], Math.Min(lEntity.m_dBox[0], lEntity.m_dBox[2]));
				e[1] = Math.Min(e[1], Math.Min(lEntity.m_dBox[1], lEntity.m_dBox[3]));
				e[2] = Math.Max(e[2], Math.Max(lEntity.m_dBox[0], lEntity.m_dBox[2]));
				e[3] = Math.Max(e[3], Math.Max(lEntity.m_dBox[1], lEntity.m_dBox[3]));
			}
			return e;
		}

		internal static double Num(string pText)
		{
			return double.Parse(pText, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static object Value(string pText)
		{
			short lShort;
			double lDouble;
			if (pText.IndexOf(',') >= 0)
			{
				string[] lParts = pText.Split(',');
				double[] lPoint = new double[3];
				for (int i = 0; i < lParts.Length; i++)
					lPoint[i] = Num(lParts[i]);
				return lPoint;
			}
			if (short.TryParse(pText, NumberStyles.Integer, CultureInfo.InvariantCulture, out lShort))
				return lShort;
			if (double.TryParse(pText, NumberStyles.Float, CultureInfo.InvariantCulture, out lDouble))
				return lDouble;
			return pText;
		}

		/// <summary>The fields of a line: blank-separated, or in double quotes.</summary>
		internal static string[] Split(string pLine)
		{
			ArrayList lFields = new ArrayList();
			int i = 0;
			while (true)
			{
				while (i < pLine.Length && char.IsWhiteSpace(pLine[i]))
					i++;
				if (i >= pLine.Length)
					break;
				StringBuilder lField = new StringBuilder();
				if (pLine[i] == '"')
				{
					for (i++; i < pLine.Length; i++)
					{
						if (pLine[i] == '"')
						{
							if (i + 1 < pLine.Length && pLine[i + 1] == '"')
								i++;
							else
								break;
						}
						lField.Append(pLine[i]);
					}
					i++;
				}
				else
				{
					while (i < pLine.Length && !char.IsWhiteSpace(pLine[i]))
						lField.Append(pLine[i++]);
				}
				lFields.Add(lField.ToString());
			}
			return (string[])lFields.ToArray(typeof(string));
		}

		internal static string Quote(string pText)
		{
			return "\"" + pText.Replace("\"", "\"\"") + "\"";
		}
	}

	/// <summary>
	/// The drawing's extended data, one entry per registered application name; each entry's
	/// first item is the name itself (code 1001). Values are kept as text.
	/// </summary>
	public class AcadDictionaries
	{
		private ArrayList m_oEntries = new ArrayList();	// object[] { short[] codes, object[] values }

		/// <summary>The codes (short[]) and values (object[]) under AppName; both null when it has none.</summary>
		public void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			object[] lEntry = Find(AppName);
			XDataType = lEntry == null ? null : ((short[])lEntry[0]).Clone();
			XDataValue = lEntry == null ? null : ((object[])lEntry[1]).Clone();
		}

		/// <summary>Stores the codes and values; the first value names the application, whose data they replace.</summary>
		public void SetXData(object XDataType, object XDataValue)
		{
			Array lCodes = (Array)XDataType;
			Array lValues = (Array)XDataValue;
			short[] lNewCodes = new short[lCodes.Length];
			object[] lNewValues = new object[lValues.Length];
			for (int i = 0; i < lCodes.Length; i++)
			{
				lNewCodes[i] = Convert.ToInt16(lCodes.GetValue(i));
				lNewValues[i] = Convert.ToString(lValues.GetValue(i), CultureInfo.InvariantCulture);
			}
			object[] lOld = Find((string)lNewValues[0]);
			if (lOld != null)
				m_oEntries.Remove(lOld);
			m_oEntries.Add(new object[] { lNewCodes, lNewValues });
		}

		internal void Load(string[] p)
		{
			int lCount = (p.Length - 2) / 2 + 1;
			short[] lCodes = new short[lCount];
			object[] lValues = new object[lCount];
			lCodes[0] = 1001;
			lValues[0] = p[1];
			for (int i = 1; i < lCount; i++)
			{
				lCodes[i] = short.Parse(p[2 * i], CultureInfo.InvariantCulture);
				lValues[i] = p[2 * i + 1];
			}
			SetXData(lCodes, lValues);
		}

		internal void Save(ArrayList pLines)
		{
			foreach (object[] lEntry in m_oEntries)
			{
				short[] lCodes = (short[])lEntry[0];
				object[] lValues = (object[])lEntry[1];
				StringBuilder lLine = new StringBuilder("xdata " + AcadDocument.Quote((string)lValues[0]));
				for (int i = 1; i < lCodes.Length; i++)
					lLine.Append(" " + lCodes[i] + " " + AcadDocument.Quote((string)lValues[i]));
				pLines.Add(lLine.ToString());
			}
		}

		private object[] Find(string pAppName)
		{
			foreach (object[] lEntry in m_oEntries)
			{
				if (string.Compare((string)((object[])lEntry[1])[0], pAppName, true) == 0)
					return lEntry;
			}
			return null;
		}
	}
}
