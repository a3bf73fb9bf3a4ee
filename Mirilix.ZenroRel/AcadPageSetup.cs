/*
 * Reads, edits and writes AutoCAD plot settings, keeping each one as a string-keyed entry in the
 * inherited settings table. Initialize picks a source from a selection stored in the document: the
 * active layout itself, a "Plots" string array saved in the document, or per-user registry values.
 * Before that it loads the media, named-view and plot-style lists that later steps read back from
 * the table. Update saves the selection and writes the settings back to the place it names.
 * SaveNativePageSetup applies the settings to a live layout and reports failure as a negative
 * code. The media list is cached in a static field shared by all instances and mirrored in the
 * registry.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using AutoCAD;
using Mirilix.SDK;
using Mirilix.Utilities;

namespace Mirilix.ZenroRel
{
	/// <summary>
	/// Summary description for AcadPageSetup.
	/// </summary>
	public class AcadPageSetup : APageSetup
	{
		#region Constants
		/// <summary>
		/// The ORIGINAL_* keys hold the media name and rotation as first read, before
		/// ConvertToAvailMedia rewrites them. The other names serve both as keys in the settings
		/// table and as registry value names, since GetValue and SetString pass the key straight
		/// through.
		/// </summary>
		public const string ORIGINAL_CANONICAL_MEDIA_NAME = "OriginalCanonicalMediaName";
		public const string ORIGINAL_PLOT_ROTATION = "OriginalPlotRotation";
		public const string CONFIG_NAME = "ConfigName";
		public const string CANONICAL_MEDIA_NAME = "CanonicalMediaName";
		public const string LOCALE_MEDIA_NAME = "LocaleMediaName";
		public const string PLOT_ROTATION = "PlotRotation";
		public const string PLOT_TYPE = "PlotType";
		public const string VIEW_TO_PLOT = "ViewToPlot";
		public const string WIN_LOWER_LEFT_X = "WinLowerLeftX";
		public const string WIN_LOWER_LEFT_Y = "WinLowerLeftY";
		public const string WIN_UPPER_RIGHT_X = "WinUpperRightX";
		public const string WIN_UPPER_RIGHT_Y = "WinUpperRightY";
		public const string CENTER_PLOT = "CenterPlot";
		public const string PLOT_ORIGIN_X = "PlotOriginX";
		public const string PLOT_ORIGIN_Y = "PlotOriginY";
		public const string PLOT_HIDDEN = "PlotHidden";
		public const string USE_STANDARD_SCALE = "UseStandardScale";
		public const string PLOT_WITH_LINE_WEIGHTS = "PlotWithLineWeights";
		public const string PLOT_WITH_PLOTSTYLES = "PlotWithPlotStyles";
		public const string SCALE_LINE_WEIGHTS = "ScaleLineWeights";
		public const string SHOW_PLOT_STYLE = "ShowPlotStyle";
		public const string PLOT_VIEWPORTS_FIRST = "PlotViewportsFirst";
		public const string PLOT_VIEWPORT_BORDERS = "PlotViewportBorder";
		public const string STANDARD_SCALE = "StandardScale";
		public const string PAPER_UNITS = "PaperUnits";
		public const string SCALE_NUMER = "ScaleNumer";
		public const string SCALE_DENOM = "ScaleDenom";
		public const string STYLE_SHEET = "StyleSheet";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
		public const string USE_PAGE_SETUP = "UsePageSetup";

		/// <summary>
		/// Return codes of SaveNativePageSetup (0 is success, -1 a runtime error).
		/// </summary>
		public class PS_SaveNativePageSetup
		{
			/// <summary>
			/// Only USER_CANCELED, NO_PLOTTERS and the three media codes are returned by
			/// SaveNativePageSetup below; each early return leaves the layout with whatever had
			/// already been applied before it.
			/// </summary>
			public const int USER_CANCELED = -2;
			public const int CANT_CHANGE_ACAD2000 = -3;
			public const int NO_PLOTTERS = -4;
			public const int MEDIANAMENOTFOUND = -5;
			public const int MEDIANAMENOTLAYOUT = -6;
			public const int MEDIANAMENOTVIEW = -7;
		}
		#endregion

		#region Variables
		/// <summary>
		/// Shared by every instance and filled once per process; MediaList returns it unchanged on
		/// later calls, so a new document does not rebuild it.
		/// </summary>
		private static ArrayList g_oMediaList = null;
		/// <summary>
		/// Opened by each global read or write and closed again at the end of that same method;
		/// GetValue and SetString use it only while it is open.
		/// </summary>
		private RegistryKey m_oDefPageSetupRegKey = null;
		/// <summary>
		/// Set only by the two-argument Initialize so that the one-argument overload skips reading
		/// the selection from the document and keeps the caller's type.
		/// </summary>
		private bool m_bIsProject = false;
		/// <summary>
		/// Result of the last ConvertToAvailMedia call: false when no listed media matched and the
		/// first list entry was used instead.
		/// </summary>
		private bool m_bMediaAvailable = false;

		/// <summary>
		/// Before, after and saved snapshots used only for debug logging of SaveNativePageSetup;
		/// each is replaced, not merged, on every run.
		/// </summary>
		private System.Collections.Hashtable m_oBeforeSettings = null;
		private System.Collections.Hashtable m_oAfterSettings = null;
		private System.Collections.Hashtable m_oSavedSettings = null;

		/// <summary>
		/// Table keys for the ArrayLists built during Initialize; MEDIAS must be set before any
		/// Get*PageSetup call because ConvertToAvailMedia reads it.
		/// </summary>
		public const string MEDIAS = "Medias";
		public const string VIEWS = "Views";
		public const string PLOT_STYLES = "PlotStyles";
		#endregion

		#region Constructors
		public AcadPageSetup()
		{
			m_oDefPageSetupRegKey = null;
			m_bIsProject = false;
			m_bMediaAvailable = false;
		}
		#endregion

		#region PageSetup Methods
		/// <summary>
		/// Initialize the class based on the NativeDoc
		/// </summary>
		/// <param name="pNativeDoc"></param>
		/// <returns>bool - true if initialised, false if not</returns>
		[DispId(1)]
		public override bool Initialize(ANativeDoc pNativeDoc)
		{
			// Cleared first so a throw from the list builders or a missing switch case leaves the
			// object reported as not initialised.
			m_bIsInitialed = false;
			if(!m_bIsProject)
			{
				// Sets m_epbPageSetupType from the document, and this must come before
				// PlotStyleList, whose contents depend on that type.
				LoadProjectSetting((AcadNativeDoc)pNativeDoc);
			}
			// Reset here so the flag affects only this one call.
			m_bIsProject = false;
			
			Set(MEDIAS, MediaList((AcadNativeDoc)pNativeDoc));
			Set(VIEWS, ViewList((AcadNativeDoc)pNativeDoc));
			Set(PLOT_STYLES, PlotStyleList((AcadNativeDoc)pNativeDoc));


			// USE_PAGE_SETUP is rewritten to the code of the branch taken: "1" custom, "2" global,
			// "0" native, matching what LoadProjectSetting parses.
			switch(m_epbPageSetupType)
			{
				case pbPageSetupTypeEnu.pbCustomPageSetup:
					m_bIsInitialed = GetCustomPageSetup((AcadNativeDoc)pNativeDoc);
					Set(USE_PAGE_SETUP, "1");
					break;
				case pbPageSetupTypeEnu.pbGlobalPageSetup:
					m_bIsInitialed = GetGlobalPageSetup();
					Set(USE_PAGE_SETUP, "2");
					break;
				case pbPageSetupTypeEnu.pbNativePageSetup:
					m_bIsInitialed = GetNativePageSetup((AcadNativeDoc)pNativeDoc);
					Set(USE_PAGE_SETUP, "0");
					break;
			}

			UpdateSettings();

			return m_bIsInitialed;
		}
		
		/// <summary>
		/// Initialise the class based on teh NativeDoc and Page Setup Type
		/// </summary>
		/// <param name="pNativeDoc"></param>
		/// <param name="pPageSetupTypeEnu"></param>
		/// <returns>bool - true if initialised, false if not</returns>
		[DispId(2)]
		public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
		{
			// The type is stored before the call because the one-argument overload reads
			// m_epbPageSetupType instead of the document selection while m_bIsProject is true.
			m_epbPageSetupType = pPageSetupTypeEnu;
			m_bIsProject = true;
			// Succeeds only if loading succeeded and the type is still the one requested.
			m_bIsInitialed = (Initialize(pNativeDoc) && m_epbPageSetupType == pPageSetupTypeEnu);
			return (m_bIsInitialed);
		}

		/// <summary>
		/// Load the Project Settings according to the NativeDoc object
		/// </summary>
		/// <param name="pAcadNativeDoc">The AcadNativeDoc file</param>
		void LoadProjectSetting(AcadNativeDoc pAcadNativeDoc)
		{
			if(pAcadNativeDoc != null)
			{
				// Only the first element of "PltSel" is read: "0" selects native, "2" global, and
				// any other value, including "1", selects custom.
				String[] oPltSel = pAcadNativeDoc.GetNativeData("PltSel");
				if(oPltSel != null)
				{	
					String strNativeData = oPltSel[0];
					Set(USE_PAGE_SETUP, strNativeData);					
						
					if(strNativeData == "0")
					{
						m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
					}
					else if(strNativeData == "2")
					{
						m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
					}
					else
					{
						m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
					}
				}
				else
				{
					// A document with no saved selection falls back to its own layout settings.
					Set(USE_PAGE_SETUP, "0");
					m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
				}
			}
			else
			{
				// With no document there is no layout to read, so the registry settings are used.
				m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			}
		}

		/// <summary>
		/// Save the Project Settings according to the NativeDoc object
		/// </summary>
		/// <param name="pAcadNativeDoc">The AcadNativeDoc file</param>
		void SaveProjectSettings(AcadNativeDoc pAcadNativeDoc)
		{
			if(pAcadNativeDoc != null)
			{
				string[] oPltSel = new string[1];
				// Maps the current USE_PAGE_SETUP code to the type with the same rules
				// LoadProjectSetting uses, so that a later Initialize on this document chooses the
				// same source.
				string strUsePageSetup = GetString(USE_PAGE_SETUP);
					
				if(strUsePageSetup == "0")
				{
					m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
				}
				else if(strUsePageSetup == "2")
				{
					m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
				}
				else
				{
					m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
				}
					
				oPltSel[0] = strUsePageSetup;

				pAcadNativeDoc.SetNativeData("PltSel", oPltSel);
			}
		}
		/// <summary>
		/// Updated the NativeDoc object with the appropriate values from the PageSetup
		/// </summary>
		/// <param name="pNativeDoc">The native document.</param>
		/// <returns>bool - true if updated, false if not</returns>
		[DispId(3)]
		public override bool Update(ANativeDoc pNativeDoc)
		{
			bool bUpdate = false;

			// Runs first so that the switch below sees the type just derived from USE_PAGE_SETUP,
			// not the one set during Initialize.
			SaveProjectSettings((AcadNativeDoc)pNativeDoc);

			switch(m_epbPageSetupType)
			{
				case pbPageSetupTypeEnu.pbCustomPageSetup:
					bUpdate = SaveCustomPageSetup((AcadNativeDoc)pNativeDoc);
					break;
				case pbPageSetupTypeEnu.pbGlobalPageSetup:
					bUpdate = SaveGlobalPageSetup();
					break;
				case pbPageSetupTypeEnu.pbNativePageSetup:
					// Native settings live in the layout itself, so nothing is stored here;
					// SaveNativePageSetup is the separate step that applies them to a layout.
					bUpdate = true;
					break;
			}

			UpdateSettings();
			return bUpdate;
		}
		
		/// <summary>
		/// Restores settings from before the PageSetup dialog was opened.
		/// </summary>
		[DispId(4)]
		public override void Restore()
		{
			RestoreSettings();
		}
		#endregion

		#region Accessors
		internal bool IsMediaAvailable
		{
			get {return m_bMediaAvailable;}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Set the media based on the Media object
		/// </summary>
		/// <param name="pMedia">The Media Object</param>
		public override void SetMedia(Media pMedia)
		{
			// A null media is ignored, which leaves all four keys unchanged.
			if(pMedia != null)
			{
				Set(PAPER_HEIGHT, pMedia.Height);
				Set(PAPER_WIDTH, pMedia.Width);
				Set(LOCALE_MEDIA_NAME, pMedia.LocalName);
				Set(CANONICAL_MEDIA_NAME, pMedia.MediaName);
			}
		}

		private void InitTempValues()
		{
			// Must run after the media name and rotation are read but before ConvertToAvailMedia,
			// which sets rotation to 0 and may replace the media name.
			Set(ORIGINAL_CANONICAL_MEDIA_NAME, GetString(CANONICAL_MEDIA_NAME));
			Set(ORIGINAL_PLOT_ROTATION, GetInt(PLOT_ROTATION));
		}

		private bool GetGlobalPageSetup()
		{
			try 
			{	
				// CreateSubKey opens the key or creates it empty; an empty key makes every
				// GetValue below fall back to its default.
				m_oDefPageSetupRegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
				if (m_oDefPageSetupRegKey != null) 
				{
					// Each call stores the registry string, or the default when the value is
					// missing or not a string; the default paper size 279.4 x 215.9 is the ANSI A
					// landscape entry of the built-in media list.
					GetValue(CONFIG_NAME, "*MIRILIX*");
					GetValue(CANONICAL_MEDIA_NAME, "ANSI_A_(11.00_x_8.50_Inches)");
					GetValue(PLOT_ROTATION, "0");
					GetValue(PLOT_TYPE, "1");
					GetValue(VIEW_TO_PLOT, "");
					GetValue(WIN_LOWER_LEFT_X, "0");
					GetValue(WIN_LOWER_LEFT_Y, "0");
					GetValue(WIN_UPPER_RIGHT_X, "0");
					GetValue(WIN_UPPER_RIGHT_Y, "0");
					GetValue(CENTER_PLOT, "1");
					GetValue(PLOT_ORIGIN_X, "0");
					GetValue(PLOT_ORIGIN_Y, "0");
					GetValue(PLOT_HIDDEN, "0");
					GetValue(USE_STANDARD_SCALE, "1");
					GetValue(PLOT_WITH_LINE_WEIGHTS, "1");
					GetValue(PLOT_WITH_PLOTSTYLES, "1");
					GetValue(SCALE_LINE_WEIGHTS, "0");
					GetValue(SHOW_PLOT_STYLE, "1");
					GetValue(PLOT_VIEWPORTS_FIRST, "1");
					GetValue(PLOT_VIEWPORT_BORDERS, "0");
					GetValue(STANDARD_SCALE, "0");
					GetValue(PAPER_UNITS, "0");
					GetValue(SCALE_NUMER, "1");
					GetValue(SCALE_DENOM, "1");
					GetValue(STYLE_SHEET, "");
					GetValue(PAPER_WIDTH, "279.4");
					GetValue(PAPER_HEIGHT, "215.9");
					m_oDefPageSetupRegKey.Close();

					InitTempValues();

					// A zero numerator or denominator would make a custom scale unusable, so
					// either is replaced by 1.
					if(GetDouble(SCALE_NUMER) == 0)
					{
						Set(SCALE_NUMER, "1");
					}
					if(GetDouble(SCALE_DENOM) == 0)
					{
						Set(SCALE_DENOM, "1");
					}
					// A media mismatch is recorded in m_bMediaAvailable but does not make this
					// method return false.
					m_bMediaAvailable = ConvertToAvailMedia();
				}
			}
			catch(System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.GetGlobalPageSetup()", null, e);
				return false;
			}
			
			return true;
		}
		
		private bool GetCustomPageSetup(AcadNativeDoc pNativeDoc)
		{
			try 
			{	
				// The array layout must match SaveCustomPageSetup index for index: slot 0 is
				// unused, slots 1 to 26 hold settings and slot 27 is not read. CONFIG_NAME is not
				// stored there, so that key keeps its current value.
				string[] oPlots = pNativeDoc.GetNativeData("Plots");
				if(oPlots != null && oPlots.Length >= 28)
				{
					Set(CANONICAL_MEDIA_NAME, oPlots[1]);
					Set(PAPER_WIDTH, oPlots[2]);
					Set(PAPER_HEIGHT, oPlots[3]);  
					// Stops before any other field is copied, leaving only the media name and
					// paper size changed.
					if (GetDouble(PAPER_WIDTH) == 0 || GetDouble(PAPER_HEIGHT) == 0)
					{
						return false;
					}
					Set(PLOT_ROTATION, oPlots[4]);
					Set(PLOT_TYPE, oPlots[5]);
					Set(CENTER_PLOT, oPlots[6]);
					Set(PLOT_ORIGIN_X, oPlots[7]);
					Set(PLOT_ORIGIN_Y, oPlots[8]);
					Set(USE_STANDARD_SCALE, oPlots[9]);
					Set(STANDARD_SCALE, oPlots[10]);
					Set(SCALE_NUMER, oPlots[11]);
					Set(SCALE_DENOM, oPlots[12]);
					Set(PAPER_UNITS, oPlots[13]);
					Set(PLOT_WITH_PLOTSTYLES, oPlots[14]);
					Set(STYLE_SHEET, oPlots[15]);                                    
					Set(SHOW_PLOT_STYLE, oPlots[16]);
					Set(PLOT_HIDDEN, oPlots[17]);
					Set(PLOT_VIEWPORTS_FIRST, oPlots[18]);
					Set(PLOT_WITH_LINE_WEIGHTS, oPlots[19]);
					Set(SCALE_LINE_WEIGHTS, oPlots[20]);
					Set(PLOT_VIEWPORT_BORDERS, oPlots[21]);
					Set(WIN_LOWER_LEFT_X, oPlots[22]);
					Set(WIN_LOWER_LEFT_Y, oPlots[23]);
					Set(WIN_UPPER_RIGHT_X, oPlots[24]);
					Set(WIN_UPPER_RIGHT_Y, oPlots[25]);
					Set(VIEW_TO_PLOT, oPlots[26]);
										
					InitTempValues();
					
					if(GetDouble(SCALE_NUMER) == 0)
					{
						Set(SCALE_NUMER, "1");
					}
					if(GetDouble(SCALE_DENOM) == 0)
					{
						Set(SCALE_DENOM, "1");
					}
					m_bMediaAvailable = ConvertToAvailMedia();
				}
				else
				{
					// If we cannot obtain the previous published settings, then get the native page setup settings
					return(GetNativePageSetup(pNativeDoc));
				}
			}
			catch(System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.GetCustomPageSetup()", null, e);
				return(false);
			}

			return true;
		}
		
		private bool GetNativePageSetup(AcadNativeDoc pNativeDoc)
		{
			try
			{
				// Every value is copied from the active layout, and any COM or cast failure lands
				// in the catch below and returns false.
				AcadLayout oActiveLayout = pNativeDoc.AcadDoc.ActiveLayout;
						
				Set(CONFIG_NAME, oActiveLayout.ConfigName);
				Set(CANONICAL_MEDIA_NAME, oActiveLayout.CanonicalMediaName);

				double paperWidth =0, paperHeight = 0;
				oActiveLayout.GetPaperSize(out paperWidth, out paperHeight);
				Set(PAPER_WIDTH, paperWidth);
				Set(PAPER_HEIGHT, paperHeight);
				Set(PLOT_ROTATION, (int)oActiveLayout.PlotRotation);
				Set(PLOT_TYPE, (int)oActiveLayout.PlotType);
				Set(CENTER_PLOT, oActiveLayout.CenterPlot);

				ArrayList oPlotOrigin = new ArrayList((Array)oActiveLayout.PlotOrigin);
				// For 90 and 270 degree rotations the stored X and Y are swapped. A layout origin
				// of (5, 10) at 90 degrees is stored as X=10, Y=5, and SaveNativePageSetup swaps
				// it back.
				switch (oActiveLayout.PlotRotation)
				{
					case AcPlotRotation.ac90degrees:
					case AcPlotRotation.ac270degrees:
						Set(PLOT_ORIGIN_X, oPlotOrigin[1]);
						Set(PLOT_ORIGIN_Y, oPlotOrigin[0]);
						break;
					default:
						Set(PLOT_ORIGIN_X, oPlotOrigin[0]);
						Set(PLOT_ORIGIN_Y, oPlotOrigin[1]);
						break;
				}
				Set(USE_STANDARD_SCALE, oActiveLayout.UseStandardScale);
				Set(STANDARD_SCALE, (int)oActiveLayout.StandardScale);
				
				double CanonScaleNumer = 0, CanonScaleDenom = 0;
				oActiveLayout.GetCustomScale(out CanonScaleNumer, out CanonScaleDenom);
				Set(SCALE_NUMER, CanonScaleNumer);
				Set(SCALE_DENOM, CanonScaleDenom);
				Set(PAPER_UNITS, (int)oActiveLayout.PaperUnits);
				Set(PLOT_WITH_PLOTSTYLES, oActiveLayout.PlotWithPlotStyles);                               
				Set(STYLE_SHEET, oActiveLayout.StyleSheet.ToString());
				Set(SHOW_PLOT_STYLE, oActiveLayout.ShowPlotStyles);
				Set(PLOT_HIDDEN, oActiveLayout.PlotHidden);
				Set(PLOT_VIEWPORTS_FIRST, oActiveLayout.PlotViewportsFirst);
				Set(PLOT_WITH_LINE_WEIGHTS, oActiveLayout.PlotWithLineweights);
				Set(SCALE_LINE_WEIGHTS, oActiveLayout.ScaleLineweights);
				Set(PLOT_VIEWPORT_BORDERS, oActiveLayout.PlotViewportBorders);
            
				object BottomLeft = null, TopRight = null;
				oActiveLayout.GetWindowToPlot(out BottomLeft, out TopRight);
				ArrayList limit_min = new ArrayList((Array)BottomLeft);
				ArrayList limit_max = new ArrayList((Array)TopRight);

				Set(WIN_LOWER_LEFT_X, limit_min[0]);
				Set(WIN_LOWER_LEFT_Y, limit_min[1]);
				Set(WIN_UPPER_RIGHT_X, limit_max[0]);
				Set(WIN_UPPER_RIGHT_Y, limit_max[1]);
				Set(VIEW_TO_PLOT, oActiveLayout.ViewToPlot);

				InitTempValues();

				// Runs before the size check below, so that check sees the size of the matched or
				// fallback media, not the raw layout size.
				m_bMediaAvailable = ConvertToAvailMedia();

				if (GetDouble(PAPER_WIDTH) == 0 || GetDouble(PAPER_HEIGHT) == 0)
				{
					return false;
				}
			} 
			catch (System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.GetNativePageSetup()", null, e);
				return false;
			}
            
			return true;
		}
		
		private bool SaveGlobalPageSetup()
		{
			try
			{	
				// Set again here so the type stays global even when Update is reached by another
				// route.
				m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;

				m_oDefPageSetupRegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
				if (m_oDefPageSetupRegKey != null) 
				{
					// Each setting is written as a string under its own key name; SetString
					// ignores per-value write failures, so one bad value does not stop the rest.
					SetString(CONFIG_NAME);
					SetString(CANONICAL_MEDIA_NAME);
					SetString(PLOT_ROTATION);
					SetString(PLOT_TYPE);
					SetString(VIEW_TO_PLOT);
					SetString(WIN_LOWER_LEFT_X);
					SetString(WIN_LOWER_LEFT_Y);
					SetString(WIN_UPPER_RIGHT_X);
					SetString(WIN_UPPER_RIGHT_Y);
					SetString(CENTER_PLOT);
					SetString(PLOT_ORIGIN_X);
					SetString(PLOT_ORIGIN_Y);
					SetString(PLOT_HIDDEN);
					SetString(USE_STANDARD_SCALE);
					SetString(PLOT_WITH_LINE_WEIGHTS);
					SetString(PLOT_WITH_PLOTSTYLES);
					SetString(SCALE_LINE_WEIGHTS);
					SetString(SHOW_PLOT_STYLE);
					SetString(PLOT_VIEWPORTS_FIRST);
					SetString(PLOT_VIEWPORT_BORDERS);
					SetString(STANDARD_SCALE);
					SetString(PAPER_UNITS);
					SetString(SCALE_NUMER);
					SetString(SCALE_DENOM);
					SetString(STYLE_SHEET);
					SetString(PAPER_WIDTH);
					SetString(PAPER_HEIGHT);
					m_oDefPageSetupRegKey.Close();
				}
			}
			catch(System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.SaveGlobalPageSetup()", null, e);
				return false;
			}

			return true;
		}
		
		private bool SaveCustomPageSetup(AcadNativeDoc pNativeDoc)
		{
			try 
			{
				m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
						
				// 28 slots so GetCustomPageSetup's length check of at least 28 passes on reading;
				// slot 27 stays null.
				string[] oPlots = new string[28];
				oPlots[0]= "";
				oPlots[1]= GetString(CANONICAL_MEDIA_NAME);
				oPlots[2]= GetString(PAPER_WIDTH);
				oPlots[3]= GetString(PAPER_HEIGHT);
				oPlots[4]= GetString(PLOT_ROTATION);
				oPlots[5]= GetString(PLOT_TYPE);
				oPlots[6]= GetString(CENTER_PLOT);
				oPlots[7]= GetString(PLOT_ORIGIN_X);
				oPlots[8]= GetString(PLOT_ORIGIN_Y);
				oPlots[9]= GetString(USE_STANDARD_SCALE);
				oPlots[10]= GetString(STANDARD_SCALE);
				oPlots[11]= GetString(SCALE_NUMER);
				oPlots[12]= GetString(SCALE_DENOM);
				oPlots[13]= GetString(PAPER_UNITS);
				oPlots[14]= GetString(PLOT_WITH_PLOTSTYLES);
				oPlots[15]= GetString(STYLE_SHEET);                                    
				oPlots[16]= GetString(SHOW_PLOT_STYLE);
				oPlots[17]= GetString(PLOT_HIDDEN);
				oPlots[18]= GetString(PLOT_VIEWPORTS_FIRST);
				oPlots[19]= GetString(PLOT_WITH_LINE_WEIGHTS);
				oPlots[20]= GetString(SCALE_LINE_WEIGHTS);
				oPlots[21]= GetString(PLOT_VIEWPORT_BORDERS);
				oPlots[22]= GetString(WIN_LOWER_LEFT_X);
				oPlots[23]= GetString(WIN_LOWER_LEFT_Y);
				oPlots[24]= GetString(WIN_UPPER_RIGHT_X);
				oPlots[25]= GetString(WIN_UPPER_RIGHT_Y);
				oPlots[26]= GetString(VIEW_TO_PLOT);
				pNativeDoc.SetNativeData("Plots", oPlots);
			}
			catch(System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.SaveCustomPageSetup()", null, e);
				return false;
			}
			return true;
		}



		/// <summary>
		/// Builds a fresh table and assigns it through ref, replacing the caller's snapshot. Values
		/// are converted with ToString in the current culture. Unlike GetNativePageSetup, the plot
		/// origin is logged unswapped.
		/// </summary>
		private void LogLayout(AcadLayout pAcadLayout, ref System.Collections.Hashtable pLayoutSettings)
		{
			pLayoutSettings = new System.Collections.Hashtable();

			pLayoutSettings[CONFIG_NAME] = pAcadLayout.ConfigName;
			pLayoutSettings[CANONICAL_MEDIA_NAME] = pAcadLayout.CanonicalMediaName;

			double paperWidth, paperHeight;
			pAcadLayout.GetPaperSize(out paperWidth, out paperHeight);
			pLayoutSettings[PAPER_WIDTH] = paperWidth.ToString();
			pLayoutSettings[PAPER_HEIGHT] = paperHeight.ToString();
			pLayoutSettings[PLOT_ROTATION] = ((int)pAcadLayout.PlotRotation).ToString();
			pLayoutSettings[PLOT_TYPE] = ((int)pAcadLayout.PlotType).ToString();
			pLayoutSettings[CENTER_PLOT] = pAcadLayout.CenterPlot.ToString();
			
			ArrayList oPlotOrigin = new ArrayList((Array)pAcadLayout.PlotOrigin);
			
			pLayoutSettings[PLOT_ORIGIN_X] = ((double)oPlotOrigin[0]).ToString();
			pLayoutSettings[PLOT_ORIGIN_Y] = ((double)oPlotOrigin[1]).ToString();

			pLayoutSettings[USE_STANDARD_SCALE] = pAcadLayout.UseStandardScale.ToString();
			pLayoutSettings[STANDARD_SCALE] = ((int)pAcadLayout.StandardScale).ToString();
				
			double CanonScaleNumer = 0, CanonScaleDenom = 0;
			pAcadLayout.GetCustomScale(out CanonScaleNumer, out CanonScaleDenom);
			pLayoutSettings[SCALE_NUMER] = CanonScaleNumer.ToString();
			pLayoutSettings[SCALE_DENOM] = CanonScaleDenom.ToString();
			pLayoutSettings[PAPER_UNITS] = ((int)pAcadLayout.PaperUnits).ToString();
			pLayoutSettings[PLOT_WITH_PLOTSTYLES] = pAcadLayout.PlotWithPlotStyles.ToString();
			pLayoutSettings[STYLE_SHEET] = pAcadLayout.StyleSheet.ToString();
			pLayoutSettings[SHOW_PLOT_STYLE] = pAcadLayout.ShowPlotStyles.ToString();
			pLayoutSettings[PLOT_HIDDEN] = pAcadLayout.PlotHidden.ToString();
			pLayoutSettings[PLOT_VIEWPORTS_FIRST] = pAcadLayout.PlotViewportsFirst.ToString();
			pLayoutSettings[PLOT_WITH_LINE_WEIGHTS] = pAcadLayout.PlotWithLineweights.ToString();
			pLayoutSettings[SCALE_LINE_WEIGHTS] = pAcadLayout.ScaleLineweights.ToString();
			pLayoutSettings[PLOT_VIEWPORT_BORDERS] = pAcadLayout.PlotViewportBorders.ToString();
					
			object BottomLeft = null, TopRight = null;
			pAcadLayout.GetWindowToPlot(out BottomLeft, out TopRight);
			ArrayList limit_min = new ArrayList((Array)BottomLeft);
			ArrayList limit_max = new ArrayList((Array)TopRight);
			pLayoutSettings[WIN_LOWER_LEFT_X] = ((double)limit_min[0]).ToString();
			pLayoutSettings[WIN_LOWER_LEFT_Y] = ((double)limit_min[1]).ToString();
			pLayoutSettings[WIN_UPPER_RIGHT_X] = ((double)limit_max[0]).ToString();
			pLayoutSettings[WIN_UPPER_RIGHT_Y] = ((double)limit_max[1]).ToString();
			pLayoutSettings[VIEW_TO_PLOT] = pAcadLayout.ViewToPlot;
		}

		private void LogItem(string sKey)
		{
			try
			{
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				object before = m_oBeforeSettings[sKey];
				object after = m_oAfterSettings[sKey];
				object saved = m_oSavedSettings[sKey];
				// Each line reads as key = before >> saved -> after, showing the layout before the
				// run, the settings when it began, and the layout after it; a missing entry prints
				// as empty.
				text.AppendFormat("{0,20} = {1,-12} >> {2,-12} -> {3}", sKey, before==null?"":before, saved==null?"":saved.ToString() , after==null?"":after);
				
				PushbuttonPub.log.Debug(null,text.ToString());
			}
			catch(Exception e)
			{
				// Errors are caught per key so one bad entry does not end the whole listing.
				PushbuttonPub.log.Err(null, "Error on key = " + sKey, e);
			}
		}

		/// <summary>
		/// Writes a framed block for every plot key, with the reset flag and the version in the
		/// header; the log block is ended in finally even if a line throws.
		/// </summary>
		private void LogSettings(bool pReset, double pNativeVersion, string text)
		{
			Lager log = PushbuttonPub.log;
			try
			{
				log.Begin("ZenroRel.AcadPageSetup.LogLayout()");
				log.Debug(null, "===============================================================");
				log.Debug(null, "== "+text+" == "+pReset+" == "+pNativeVersion+" =======");
				log.Debug(null, "");
				LogItem(CONFIG_NAME);
				LogItem(CANONICAL_MEDIA_NAME);
				LogItem(PAPER_WIDTH);
				LogItem(PAPER_HEIGHT);
				LogItem(PLOT_ROTATION);
				LogItem(PLOT_TYPE);
				LogItem(CENTER_PLOT);
				LogItem(PLOT_ORIGIN_X);
				LogItem(PLOT_ORIGIN_Y);
				LogItem(USE_STANDARD_SCALE);
				LogItem(STANDARD_SCALE);
				LogItem(SCALE_NUMER);
				LogItem(SCALE_DENOM);
				LogItem(PAPER_UNITS);
				LogItem(PLOT_WITH_PLOTSTYLES);
				LogItem(STYLE_SHEET);
				LogItem(SHOW_PLOT_STYLE);
				LogItem(PLOT_HIDDEN);
				LogItem(PLOT_VIEWPORTS_FIRST);
				LogItem(PLOT_WITH_LINE_WEIGHTS);
				LogItem(SCALE_LINE_WEIGHTS);
				LogItem(PLOT_VIEWPORT_BORDERS);
				LogItem(WIN_LOWER_LEFT_X);
				LogItem(WIN_LOWER_LEFT_Y);
				LogItem(WIN_UPPER_RIGHT_X);
				LogItem(WIN_UPPER_RIGHT_Y);
				LogItem(VIEW_TO_PLOT);
				log.Debug(null, "");
				log.Debug(null, "== "+text+" ============================================");
			}
			catch(System.Exception exc)
			{
				log.Err(null, null, exc);
			}
			finally
			{
				log.End(null);
			}
		}

		/// <summary>
		/// Applies the settings to the given layout in a fixed order: flags, plot style, device,
		/// rotation and media, window, view, plot type, scale, then origin or centering. Device and
		/// media steps can change settings that later steps read. Returns 0 on success, -1 on an
		/// exception, or one of the PS_SaveNativePageSetup codes.
		/// </summary>
		public int SaveNativePageSetup(IntPtr pHwnd, AcadLayout layout, bool pSilent, bool pReset, double version)
		{

			if(PushbuttonPub.log.IsDebugingOn)
			{
				// Debug snapshots are taken before any change; the clone is a shallow copy of the
				// table as it stood at entry.
				LogLayout(layout, ref m_oBeforeSettings);
				m_oSavedSettings = (Hashtable)m_oSettings.Clone();
			}

			try 
			{
				layout.PlotWithPlotStyles = GetBool(PLOT_WITH_PLOTSTYLES);
				layout.ShowPlotStyles = GetBool(SHOW_PLOT_STYLE);
				layout.PlotHidden = GetBool(PLOT_HIDDEN);
				layout.PlotViewportsFirst = GetBool(PLOT_VIEWPORTS_FIRST);
				layout.PlotWithLineweights = GetBool(PLOT_WITH_LINE_WEIGHTS);
				layout.ScaleLineweights = GetBool(SCALE_LINE_WEIGHTS);
				layout.PlotViewportBorders = GetBool(PLOT_VIEWPORT_BORDERS);
						
				// pReset counts as silent, so a reset never opens the plot-style dialog.
				if(!ShowStyleSheetSelection(pHwnd, layout, pSilent || pReset))
				{
					return PS_SaveNativePageSetup.USER_CANCELED;
				}

				// Must precede the media step, because it can rewrite CANONICAL_MEDIA_NAME and
				// PLOT_ROTATION to the layout's own values when the device is missing.
				if(!SetLayoutPlotterName(layout, version))
				{
					return PS_SaveNativePageSetup.NO_PLOTTERS;
				}

				if(pReset)
				{
					// Use the original plot rotation
					layout.PlotRotation = (AcPlotRotation)GetInt(ORIGINAL_PLOT_ROTATION);
					// If the original media is no longer offered by the device, the current
					// rotation and media name are tried instead before giving up.
					if(!SetLayoutMediaName(layout, GetString(ORIGINAL_CANONICAL_MEDIA_NAME)))
					{
						layout.PlotRotation = (AcPlotRotation)GetInt(PLOT_ROTATION);
						if(!SetLayoutMediaName(layout, GetString(CANONICAL_MEDIA_NAME)))
						{
							return PS_SaveNativePageSetup.MEDIANAMENOTFOUND;
						}
					}
				}
				else
				{
					layout.PlotRotation = (AcPlotRotation)GetInt(PLOT_ROTATION);
					if(!SetLayoutMediaName(layout, GetString(CANONICAL_MEDIA_NAME)))
					{
						return PS_SaveNativePageSetup.MEDIANAMENOTFOUND;
					}
				}
						
				double[] limit_min = new double[2], limit_max = new double[2], origin = new double[2];
				limit_min[0] = GetDouble(WIN_LOWER_LEFT_X);
				limit_min[1] = GetDouble(WIN_LOWER_LEFT_Y);
				limit_max[0] = GetDouble(WIN_UPPER_RIGHT_X);
				limit_max[1] = GetDouble(WIN_UPPER_RIGHT_Y);
				// The window is written whatever the plot type, so it stays stored on the layout
				// even when another plot type is chosen.
				layout.SetWindowToPlot(limit_min, limit_max);
				
				if(GetInt(PLOT_TYPE) == (int)AcPlotType.acView)
				{
					ArrayList oArViews = (ArrayList)Get(VIEWS);
					// The view must be one of the names gathered at Initialize; a name present
					// there but rejected by AutoCAD gives MEDIANAMENOTLAYOUT instead of
					// MEDIANAMENOTVIEW.
					bool bFound = oArViews.Contains(GetString(VIEW_TO_PLOT));
					if(bFound)
					{
						try
						{
							layout.ViewToPlot = GetString(VIEW_TO_PLOT);
						}
						catch(System.Exception)
						{
							return PS_SaveNativePageSetup.MEDIANAMENOTLAYOUT;
						}
					}
					else
					{
						return PS_SaveNativePageSetup.MEDIANAMENOTVIEW;
					}
				}
				AcPlotType type = (AcPlotType)GetInt(PLOT_TYPE);
				// The plot type is written only when it differs, and a layout request on "Model"
				// or a limits request on a paper layout is swapped for the other type.
				if(layout.PlotType != type)
				{
					if(type == AcPlotType.acLayout && layout.Name == "Model")
					{
						// If we are trying to plot a layout in Model space, it confuses AutoCAD the states that its not layout
						layout.PlotType = AcPlotType.acLimits;
					}
					else if(type == AcPlotType.acLimits && layout.Name != "Model")
					{
						// If we are trying to plot limits in a layout, it confuses AutoCAD the states that its not layout
						layout.PlotType = AcPlotType.acLayout;
					}
					else
					{
						layout.PlotType = type;
					}
				}

				if(GetBool(USE_STANDARD_SCALE))
				{
					//Standard scale
					layout.PaperUnits = (AcPlotPaperUnits)GetInt(PAPER_UNITS);
					layout.UseStandardScale = true;
					layout.StandardScale = (AcPlotScale)GetInt(STANDARD_SCALE);
				}
				else
				{
					//Custom scale
					double numer = GetDouble(SCALE_NUMER);
					double denom = GetDouble(SCALE_DENOM);

					// The custom numerator is converted when the stored units differ from the
					// layout's. For example, 25.4 stored for millimetres becomes 1.0 on an inches
					// layout. The converted values are written back to the settings.
					if(layout.PaperUnits == AcPlotPaperUnits.acInches && GetInt(PAPER_UNITS) == (int)AcPlotPaperUnits.acMillimeters)
					{
						numer /= 25.4;
					}
					else if(layout.PaperUnits == AcPlotPaperUnits.acMillimeters && GetInt(PAPER_UNITS) == (int)AcPlotPaperUnits.acInches)
					{				
						numer *= 25.4;
					}

					if(numer == 0)
					{
						numer = 1;
					}
					if(denom == 0)
					{
						denom = 1;
					}
					layout.UseStandardScale = false;
					layout.SetCustomScale(numer, denom);
					Set(SCALE_NUMER, numer);
					Set(SCALE_DENOM, denom);
				}

				// Model space and the final else branch follow the same rule: either centre the
				// plot, or turn centering off and set the origin, swapping X and Y for 90 and 270
				// degrees as GetNativePageSetup did.
				if(layout.ModelType)
				{
					//If we are printing form Model space
					bool bCenterPlot = GetBool(CENTER_PLOT);
					if(bCenterPlot)
					{
						layout.CenterPlot = true;
					}
					else
					{
						layout.CenterPlot = false;							
						switch (layout.PlotRotation)
						{
							case AcPlotRotation.ac90degrees:
							case AcPlotRotation.ac270degrees:
								origin[0] = GetDouble(PLOT_ORIGIN_Y);
								origin[1] = GetDouble(PLOT_ORIGIN_X);
								break;
							default:
								origin[0] = GetDouble(PLOT_ORIGIN_X);
								origin[1] = GetDouble(PLOT_ORIGIN_Y);
								break;
						}
						layout.PlotOrigin = origin;
					}
				}
				else if(GetInt(PLOT_TYPE) == (int)AcPlotType.acLayout)
				{
					// Special case for Layout, not because of the usual rotation skewing problem, but because
					// The plot might be clipped as the writing area may exceed the physical paper size due to 
					// incorrect problem either when we get the margins or when AutoCAD calculates the area differently

					if(!pReset)
					{
						// Calculate the paper size minus the margins
						double curScaleNumer = 0;
						
						// GetCustomScale returns the layout's paper units per drawing unit as
						// numerator over denominator. After division and conversion, curScaleNumer
						// is millimetres per drawing unit. For example, 1 inch to 48 units gives
						// 25.4 / 48 = 0.529.
						double scaleFactor = 0;
						
						// This gives us the scale factor we need
						layout.GetCustomScale(out curScaleNumer, out scaleFactor);
						// If the layout's denominator is 0 the quotient is infinite or NaN, and
						// the window corners computed from it below follow.
						curScaleNumer = curScaleNumer / scaleFactor;
						if (layout.PaperUnits == AcPlotPaperUnits.acInches)
						{
							curScaleNumer *= 25.4;
						}
	
						object oMargins, oOrigin;
						layout.GetPaperMargins(out oMargins, out oOrigin);
						double[] aMargins = (double[])oMargins;
						double[] aOrigin = (double[])oOrigin;

						double paperWidth, paperHeight;
						layout.GetPaperSize(out paperWidth, out paperHeight);
				
						double marginX = 0, marginY = 0;
						try
						{
							ArrayList oPlotOrigin = new ArrayList((Array)layout.PlotOrigin);
							// The swap follows the rotation first read, not the current one. If
							// reading or casting the stored value throws, both margins stay 0.
							switch ((AcPlotRotation)Get(ORIGINAL_PLOT_ROTATION))
							{
								case AcPlotRotation.ac90degrees:
								case AcPlotRotation.ac270degrees:
									marginX = (double)oPlotOrigin[1];
									marginY = (double)oPlotOrigin[0];
									break;
								default:
									marginX = (double)oPlotOrigin[0];
									marginY = (double)oPlotOrigin[1];
									break;
							}
						}
						catch(System.Exception)
						{

						}
						// Usable width divided by millimetres per drawing unit. For example, 279.4
						// paper, 6.35 and 6.35 offsets, margin 0 and scale 1 give 266.7 drawing
						// units.
						Set(WIN_UPPER_RIGHT_X, (paperWidth - aOrigin[0] - aMargins[0] - marginX) / curScaleNumer);
						Set(WIN_UPPER_RIGHT_Y, (paperHeight - aOrigin[1] - aMargins[1] - marginY) / curScaleNumer);
						Set(WIN_LOWER_LEFT_X, 0.0);
						Set(WIN_LOWER_LEFT_Y, 0.0);
						
						limit_min[0] = GetDouble(WIN_LOWER_LEFT_X);
						limit_min[1] = GetDouble(WIN_LOWER_LEFT_Y);
						limit_max[0] = GetDouble(WIN_UPPER_RIGHT_X);
						limit_max[1] = GetDouble(WIN_UPPER_RIGHT_Y);
						layout.SetWindowToPlot(limit_min, limit_max);

						// The layout is then plotted as this window from the origin, which
						// replaces layout plotting for this run.
						layout.PlotType = AcPlotType.acWindow;
					}

					// The origin is set in the layout branch whether or not it is a reset, and
					// CenterPlot is left as it was.
					switch (layout.PlotRotation)
					{
						case AcPlotRotation.ac90degrees:
						case AcPlotRotation.ac270degrees:
							origin[0] = GetDouble(PLOT_ORIGIN_Y);
							origin[1] = GetDouble(PLOT_ORIGIN_X);
							break;
						default:
							origin[0] = GetDouble(PLOT_ORIGIN_X);
							origin[1] = GetDouble(PLOT_ORIGIN_Y);
							break;
					}
					layout.PlotOrigin = origin;
				}
				else
				{
					if(GetBool(CENTER_PLOT))
					{
						layout.CenterPlot = true;
					}
					else
					{
						layout.CenterPlot = false;
						switch (layout.PlotRotation)
						{
							case AcPlotRotation.ac90degrees:
							case AcPlotRotation.ac270degrees:
								origin[0] = GetDouble(PLOT_ORIGIN_Y);
								origin[1] = GetDouble(PLOT_ORIGIN_X);
								break;
							default:
								origin[0] = GetDouble(PLOT_ORIGIN_X);
								origin[1] = GetDouble(PLOT_ORIGIN_Y);
								break;
						}
						layout.PlotOrigin = origin;
					}
				}

			} 
			catch(System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.SaveNativePageSetup()", "RUNTIME ERROR: SetAcadPlotConfig -", e);
				// Steps applied before the exception stay on the layout; nothing is rolled back.
				return -1;
			}
			finally
			{
				// Runs on every exit, including early returns and exceptions, so the after
				// snapshot shows what was actually left on the layout.
				if(PushbuttonPub.log.IsDebugingOn)
				{
					LogLayout(layout, ref m_oAfterSettings);
					LogSettings(pReset, version, "AFTER");
				}
			}

			return 0;
		}

		private void GetValue(string pKey, object pDefault)
		{
			string value = null;
			try
			{
				// The cast throws for non-string registry values such as DWORDs, and the catch
				// then uses the default.
				value = (string)m_oDefPageSetupRegKey.GetValue(pKey, pDefault);
			}
			catch(System.Exception)
			{
				value = (string)pDefault;
			}
			if(value != null)
			{
				Set(pKey, value);
			}
		}
		
		private void SetString(string pKey)
		{
			string value = GetString(pKey);
			if(value != null)
			{
				try
				{
					m_oDefPageSetupRegKey.SetValue(pKey, value);
				}
				catch(System.Exception)
				{

				}
			}
		}

		private ArrayList MediaList(AcadNativeDoc pNativeDoc)
		{
			try 
			{	
				PushbuttonPub.log.Begin("ZenroRel.AcadPageSetup.BuildMediaList()");
				// Once built, the list is reused for the life of the process, even for another
				// document or device.
				if(g_oMediaList != null)
				{
					return(g_oMediaList);
				}
				
				// Without a document (global settings) any cached list is taken, else the fallback one.
				long pbpdfTicks = pNativeDoc != null ? pNativeDoc.AcPlugin.PmpTicks() : 0;
				long oldPbpdfTicks = 0;

				RegistryKey regMedia = null;
				try 
				{
					regMedia = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media");
					if(regMedia != null)
					{
						// A missing "Ticks" value makes Parse throw; the catch then clears the
						// list so it is rebuilt from the device. The registry copy is used only
						// when its tick count is at least the current one.
						oldPbpdfTicks = Int64.Parse((String)regMedia.GetValue("Ticks"));
						if(oldPbpdfTicks >= pbpdfTicks)
						{
							PushbuttonPub.log.Log(null,"Read media values from Regisrty!");
							
							g_oMediaList = new ArrayList();
							string[] sNames = regMedia.GetSubKeyNames();
							foreach(string sName in sNames)
							{
								// Each entry is rebuilt from its subkey name alone; the Media
								// constructor takes only that name.
								g_oMediaList.Add(new Media(sName));
							}
						}
					}
					
				}
				catch(System.Exception e) 
				{
					g_oMediaList = null;
					PushbuttonPub.log.Err(null,null, e);
				}
				finally
				{
					if(regMedia != null)
					{
						regMedia.Close();
					}
				}
				
				if(g_oMediaList != null)
				{
					g_oMediaList.Sort();
					// Returns before the save step, so a list read from the registry is not
					// written back.
					return(g_oMediaList);
				}
		
				bool bMirilixActive = false;
				string oldActiveConfig = "";
				string oldMediaName = "";
				AcadLayout modelLayout = pNativeDoc != null ? pNativeDoc.AcadDoc.ModelSpace.Layout : null;
				try 
				{
					// Enumeration runs only when the plugin call succeeds; otherwise the list
					// stays null and the hard-coded sizes are used.
					if (pNativeDoc != null && pNativeDoc.AcPlugin.AcadSetPrefs())
					{
						bMirilixActive = true;
						oldActiveConfig = modelLayout.ConfigName;
						oldMediaName = modelLayout.CanonicalMediaName;

						// CONFIG_NAME is set here because SetLayoutPlotterName reads it to choose
						// the device for the model layout.
						Set(CONFIG_NAME, pNativeDoc.AcPlugin.GetMirilixPrinter());
						
						// Without the device the hard-coded list below is used.
						if(!SetLayoutPlotterName(modelLayout, pNativeDoc.AcPlugin.GetAutocadVersion()))
						{
							throw new InvalidOperationException("Could not set the printer on the model layout");
						}

						PushbuttonPub.log.Log(null,"Read media values from PC3 file!");

						string[] canonicalNames = (string[])modelLayout.GetCanonicalMediaNames();
						g_oMediaList = new ArrayList(); 
						foreach(string name in canonicalNames)
						{
							// Each name is made current so GetPaperSize reports that media's size;
							// this changes the model layout, which the finally block below puts
							// back.
							modelLayout.CanonicalMediaName = name;

							string displayName = modelLayout.GetLocaleMediaName(name);
							double width = 0, height = 0;
							modelLayout.GetPaperSize(out width, out height);
							g_oMediaList.Add(new Media(name, displayName, width, height, true));
						}
					}
				}
				catch(System.Exception e) 
				{
					g_oMediaList = null;
					PushbuttonPub.log.Err(null, null, e);
				}
				finally
				{
					// The model layout's previous device and media are restored whether the
					// enumeration succeeded or not.
					if(bMirilixActive && pNativeDoc != null)
					{
						try
						{
							// AcadResetPrefs is called before the old device and media are
							// restored, reversing the AcadSetPrefs call that set bMirilixActive.
							pNativeDoc.AcPlugin.AcadResetPrefs();
							modelLayout.ConfigName = oldActiveConfig;
							modelLayout.CanonicalMediaName = oldMediaName;
							modelLayout.RefreshPlotDeviceInfo();
						}
						catch(System.Exception e)
						{
							PushbuttonPub.log.Err(null, "Could not restore old config setting :" + oldActiveConfig, e);
						}
					}
				}


				if(g_oMediaList == null)
				{
					// Built-in sizes in millimetres, each in both orientations;
					// ConvertToAvailMedia falls back to the first entry after sorting when nothing
					// matches.
					g_oMediaList = new ArrayList();

					PushbuttonPub.log.Log(null,"Read media values from Hardcoded Constants!");
										
					g_oMediaList.Add(new Media("ANSI_A_(8.50_x_11.00_Inches)", "ANSI A (8.50 x 11.00 Inches)", 215.9, 279.4, true));
					g_oMediaList.Add(new Media("ANSI_A_(11.00_x_8.50_Inches)", "ANSI A (11.00 x 8.50 Inches)", 279.4, 215.9, true));
					g_oMediaList.Add(new Media("ANSI_B_(11.00_x_17.00_Inches)", "ANSI B (11.00 x 17.00 Inches)", 279.4, 431.8, true));
					g_oMediaList.Add(new Media("ANSI_B_(17.00_x_11.00_Inches)", "ANSI B (17.00 x 11.00 Inches)", 431.8, 279.4, true));
					g_oMediaList.Add(new Media("ANSI_C_(17.00_x_22.00_Inches)", "ANSI C (17.00 x 22.00 Inches)", 431.8, 558.8, true));
					g_oMediaList.Add(new Media("ANSI_C_(22.00_x_17.00_Inches)", "ANSI C (22.00 x 17.00 Inches)", 558.8, 431.8, true));
					g_oMediaList.Add(new Media("ANSI_D_(22.00_x_34.00_Inches)", "ANSI D (22.00 x 34.00 Inches)", 558.8, 863.6, true));
					g_oMediaList.Add(new Media("ANSI_D_(34.00_x_22.00_Inches)", "ANSI D (34.00 x 22.00 Inches)", 863.6, 558.8, true));
					g_oMediaList.Add(new Media("ANSI_E_(34.00_x_44.00_Inches)", "ANSI E (34.00 x 44.00 Inches)", 863.6, 1117.6, true));
					g_oMediaList.Add(new Media("ANSI_E_(44.00_x_34.00_Inches)", "ANSI E (44.00 x 34.00 Inches)", 1117.6, 863.6, true));
					g_oMediaList.Add(new Media("ARCH_C_(18.00_x_24.00_Inches)", "ARCH C (18.00 x 24.00 Inches)", 457.2, 609.6, true));
					g_oMediaList.Add(new Media("ARCH_C_(24.00_x_18.00_Inches)", "ARCH C (24.00 x 18.00 Inches)", 609.6, 457.2, true));
					g_oMediaList.Add(new Media("ARCH_D_(24.00_x_36.00_Inches)", "ARCH D (24.00 x 36.00 Inches)", 609.6, 914.4, true));
					g_oMediaList.Add(new Media("ARCH_D_(36.00_x_24.00_Inches)", "ARCH D (36.00 x 24.00 Inches)", 914.4, 609.6, true));
					g_oMediaList.Add(new Media("ARCH_E_(36.00_x_48.00_Inches)", "ARCH E (36.00 x 48.00 Inches)", 914.4, 1219.2, true));
					g_oMediaList.Add(new Media("ARCH_E_(48.00_x_36.00_Inches)", "ARCH E (48.00 x 36.00 Inches)", 1219.2, 914.4, true));
					g_oMediaList.Add(new Media("ARCH_E1_(30.00_x_42.00_Inches)", "ARCH E1 (30.00 x 42.00 Inches)", 762.0, 1066.8, true));
					g_oMediaList.Add(new Media("ARCH_E1_(42.00_x_30.00_Inches)", "ARCH E1 (42.00 x 30.00 Inches)", 1066.8, 762.0, true));
					g_oMediaList.Add(new Media("ISO_A0_(1189.00_x_841.00_MM)", "ISO A0 (1189.00 x 841.00 MM)", 1189.0, 841.0, true));
					g_oMediaList.Add(new Media("ISO_A0_(841.00_x_1189.00_MM)", "ISO A0 (841.00 x 1189.00 MM)", 841.0, 1189.0, true));
					g_oMediaList.Add(new Media("ISO_A1_(594.00_x_841.00_MM)", "ISO A1 (594.00 x 841.00 MM)", 594.0, 841.0, true));
					g_oMediaList.Add(new Media("ISO_A1_(841.00_x_594.00_MM)", "ISO A1 (841.00 x 594.00 MM)", 841.0, 594.0, true));
					g_oMediaList.Add(new Media("ISO_A2_(420.00_x_594.00_MM)", "ISO A2 (420.00 x 594.00 MM)", 420.0, 594.0, true));
					g_oMediaList.Add(new Media("ISO_A2_(594.00_x_420.00_MM)", "ISO A2 (594.00 x 420.00 MM)", 594.0, 420.0, true));
					g_oMediaList.Add(new Media("ISO_A3_(297.00_x_420.00_MM)", "ISO A3 (297.00 x 420.00 MM)", 297.0, 420.0, true));
					g_oMediaList.Add(new Media("ISO_A3_(420.00_x_297.00_MM)", "ISO A3 (420.00 x 297.00 MM)", 420.0, 297.0, true));
					g_oMediaList.Add(new Media("ISO_A4_(210.00_x_297.00_MM)", "ISO A4 (210.00 x 297.00 MM)", 210.0, 297.0, true));
					g_oMediaList.Add(new Media("ISO_A4_(297.00_x_210.00_MM)", "ISO A4 (297.00 x 210.00 MM)", 297.0, 210.0, true));
				}
				
		
				if(g_oMediaList != null)
				{
					regMedia = null;
					try 
					{
						PushbuttonPub.log.Log(null, "Save media values to Registry!");
						
						try
						{
							// The old tree is removed first so media that are no longer offered do
							// not linger; a missing tree throws, and that is ignored.
							Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media");
						}
						catch(System.Exception)
						{
						}

						regMedia = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media");
						// Stores the current tick count so that later runs read this list from the
						// registry until the count returned by PmpTicks rises above it.
						regMedia.SetValue("Ticks", pbpdfTicks);
						foreach(Media media in g_oMediaList)
						{
							media.Save();
						}
					}
					catch(System.Exception e) 
					{
						PushbuttonPub.log.Err(null,null, e);
					}
					finally
					{
						if(regMedia != null)
						{
							regMedia.Close();
						}
					}
				}
			}
			finally
			{
				PushbuttonPub.log.End(null);
			}
			if(g_oMediaList != null)
			{
				// Sorting again here covers the device and hard-coded paths, which return through
				// this point.
				g_oMediaList.Sort();
			}
			return(g_oMediaList);
		}

		private ArrayList ViewList(AcadNativeDoc pNativeDoc)
		{
			ArrayList oAlViews = new ArrayList();
			// Without a document the list is empty, so any acView plot type later fails the lookup
			// in SaveNativePageSetup.
			if(pNativeDoc != null )
			{
				AcadDocument oActiveDoc = pNativeDoc.AcadDoc;
				foreach(AcadView oView in oActiveDoc.Views)
				{
					oAlViews.Add(oView.Name);
				}
			}
			return oAlViews;
		}
		
		private ArrayList PlotStyleList(AcadNativeDoc pNativeDoc)
		{
			ArrayList oArPlotStylesList = new ArrayList();
			if(pNativeDoc != null)
			{
				AcadLayout oActiveLayout = pNativeDoc.AcadDoc.ActiveLayout;
				Array oCurrentPlotStyle = (Array)oActiveLayout.GetPlotStyleTableNames();
				string sStyleSheet = oActiveLayout.StyleSheet.ToString();
				// Non-global setups list only tables whose extension matches the current style
				// sheet, ".ctb" if it has none. With "mono.stb" current, only ".stb" tables
				// appear.
				string sFileExt = System.IO.Path.GetExtension(sStyleSheet);
				if(sFileExt.Length == 0)
				{
					sFileExt = ".ctb";
				}

				// "None" stays at index 0; "*DEFAULT*" is offered only for the global setup.
				oArPlotStylesList.Add("None");
				if(m_epbPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
				{
					oArPlotStylesList.Add("*DEFAULT*");
				}

				foreach(string name in oCurrentPlotStyle)
				{
					if(m_epbPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup || 
						(m_epbPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup && System.IO.Path.GetExtension(name) == sFileExt))
					{
						oArPlotStylesList.Add (name);
					}
				}

				if(sStyleSheet.Length > 0 && !oArPlotStylesList.Contains(sStyleSheet))
				{
					// The current sheet is inserted at index 1, just after "None", when it is
					// absent from the list, so it can still be chosen; for global setups this
					// pushes "*DEFAULT*" to index 2.
					oArPlotStylesList.Insert(1, sStyleSheet);
				}
			}
			return oArPlotStylesList;
		}
		
		public bool ConvertToAvailMedia()
		{
			double curPaperWidth = GetDouble(PAPER_WIDTH);
			double curPaperHeight = GetDouble(PAPER_HEIGHT);
			int rotateVal = GetInt(PLOT_ROTATION);
	
			// For 90 and 270 degrees the name is cleared and width and height swapped, so the
			// match is by size alone. For example, 215.9 x 279.4 at 90 degrees becomes 279.4 x
			// 215.9 and matches ANSI A landscape.
			if(rotateVal == (int)AcPlotRotation.ac90degrees || rotateVal == (int)AcPlotRotation.ac270degrees)
			{ 
				Set(CANONICAL_MEDIA_NAME, "");
				double temp = curPaperWidth;
				curPaperWidth = curPaperHeight;
				curPaperHeight = temp;
			}

			// Rotation is folded into the media's orientation, so the stored rotation is 0 from
			// here on.
			Set(PLOT_ROTATION, 0);

			string curCanonicalMediaName = GetString(CANONICAL_MEDIA_NAME);
			bool bMediaFound = false;
			ArrayList oAlMedias =  (ArrayList)Get(MEDIAS);
			foreach(Media media in oAlMedias)
			{
				// && binds tighter than ||, so a media matches when both sides are within 3.0 or
				// the names are equal; the first match in list order is taken.
				if( Math.Abs(media.Width - curPaperWidth) <= 3.0 &&
					Math.Abs(media.Height - curPaperHeight) <= 3.0 ||
					curCanonicalMediaName == media.MediaName)
				{
					SetMedia(media);
					bMediaFound = true;
					break;
				}
			}

			if(!bMediaFound)
			{
				PushbuttonPub.log.Log("ZenroRel.AcadPageSetup.ConvertToAvailMedia()", "Media not found! Using default (8.5 x 11) page size!");
				SetMedia((Media)oAlMedias[0]);
			}
			
			return bMediaFound;
		}
		
		private bool ShowStyleSheetSelection(IntPtr pHwnd, AcadLayout layout, bool pSilent)
		{
			string oldStyleSheet = GetString(STYLE_SHEET);
			// "*DEFAULT*" leaves the layout's style sheet untouched; otherwise the layout is
			// changed only when its sheet differs from the stored one.
			if(oldStyleSheet != "*DEFAULT*")
			{
				string sStyleSheet = layout.StyleSheet.ToString();
				if(oldStyleSheet != sStyleSheet)
				{
					if(oldStyleSheet != "")
					{
						// If we are using Acad2000, it does not mind what the extension is but if we are using anything above it does mind :(
						string sFileExt = System.IO.Path.GetExtension(sStyleSheet);
						string oldFileExt = System.IO.Path.GetExtension(oldStyleSheet);

						if(sFileExt.Length == 0)
						{
							sFileExt = ".ctb";
						}
						// Renames to the layout's extension when they differ. For example, stored
						// "pens.ctb" with a ".stb" layout becomes "pens.stb".
						if(oldFileExt.Length > 0 && sFileExt.Length > 0 && oldFileExt != sFileExt)
						{
							oldStyleSheet = System.IO.Path.GetFileNameWithoutExtension(oldStyleSheet) + sFileExt;
						}

						// The lookup is exact and case-sensitive, against the tables the layout
						// itself offers.
						string[] AAvailStyleSheets = (string[])layout.GetPlotStyleTableNames();
						bool bFound = false;
						foreach(string name in AAvailStyleSheets)
						{
							if(name == oldStyleSheet)
							{
								bFound = true;
								break;
							}
						}
                        
						if(!bFound)
						{
							if(!pSilent)
							{
								ArrayList oAVPlotStyles = new ArrayList();
								oAVPlotStyles.Add("None");
								oAVPlotStyles.AddRange(AAvailStyleSheets);
								SelectionForm selectionDialog = new SelectionForm(oAVPlotStyles, SelectionTypeEnu.pbPlotStyle);

								// OK takes the chosen name; Cancel aborts the save; any other
								// result keeps the adapted name.
								switch(selectionDialog.ShowDialog(new Mirilix.Utilities.WinWrapper(pHwnd)))
								{
									case DialogResult.OK:
										oldStyleSheet = selectionDialog.SelectedText;
										break;
									case DialogResult.Cancel:
										return false;
								}
							}
							else
							{
								// In silent mode a missing sheet is replaced by an empty name
								// rather than asking.
								oldStyleSheet = "";
							}					
						}
					}
							
					layout.StyleSheet = oldStyleSheet;
				}
			}

			// Global setups keep their stored name, such as "*DEFAULT*", rather than the adapted
			// one.
			if(m_epbPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
			{
				Set(STYLE_SHEET, oldStyleSheet);
			}
			return true;
		}


		public bool ShowPageSizeSelection(IntPtr pHwnd)
		{
			Media selectedMedia = null;
			
			ArrayList oAlMedias =  (ArrayList)Get(MEDIAS);
			SelectionForm mediaSelectionDlg = new SelectionForm(oAlMedias, SelectionTypeEnu.pbPageSize);
			// A result other than OK or Cancel leaves selectedMedia null, which SetMedia ignores,
			// and true is still returned.
			switch(mediaSelectionDlg.ShowDialog(new Mirilix.Utilities.WinWrapper(pHwnd)))
			{
				case DialogResult.OK:
					selectedMedia = (Media)mediaSelectionDlg.SelectedObject;
					break;
				case DialogResult.Cancel:
					return false;
			}
			
			SetMedia(selectedMedia);

			return true;
		}

		private bool SetLayoutPlotterName(AcadLayout curActiveLayout, double version)
		{
			string configName = null;
			try
			{
				PushbuttonPub.log.Begin("ZenroRel.AcadPageSetup.SetLayoutPlotterName()");
				configName = GetString(CONFIG_NAME);
				curActiveLayout.RefreshPlotDeviceInfo();
				bool bFoundConfig = false;
				// The device must appear exactly in the refreshed list; an empty list is treated
				// as having no plotters.
				string [] oAvailConfigNames = (string [])curActiveLayout.GetPlotDeviceNames();
				if(oAvailConfigNames.Length > 0)
				{
					foreach (string name in oAvailConfigNames)
					{
						if(name == configName)
						{
							bFoundConfig = true;
							break;
						}
					}
				}
				else
				{
					PushbuttonPub.log.Log(null,"ConfigName: [Missing: " + configName + " - Cannot set using Acad2000 ActiveX Interface]");
					return false;
				}

				// In the version 15.0 branch a missing or "None" device is replaced by the last
				// listed device, and the media and rotation are taken from the layout so the later
				// media step can succeed.
				if(version == 15.0)
				{
					if(!bFoundConfig || configName == "None")
					{
						PushbuttonPub.log.Log(null,"ConfigName: [Missing: " + configName + " - Cannot set using Acad2000 ActiveX Interface]");
						PushbuttonPub.log.Log(null,"[Use Alternative ConfigName: " + oAvailConfigNames[oAvailConfigNames.Length-1] + "]");
						Set(CONFIG_NAME, oAvailConfigNames[oAvailConfigNames.Length-1]);
						Set(CANONICAL_MEDIA_NAME, curActiveLayout.CanonicalMediaName);
						Set(PLOT_ROTATION, (int)curActiveLayout.PlotRotation);
						bFoundConfig = true;
					}
				}

				if(!bFoundConfig)
				{
					PushbuttonPub.log.Log(null,"ConfigName: [Missing: " + configName + "]");
					PushbuttonPub.log.Log(null,"CanonicalMediaName: [Original: " + curActiveLayout.CanonicalMediaName);
					PushbuttonPub.log.Log(null,"PlotRotation: [Original: " + curActiveLayout.PlotRotation + "]");
					// Otherwise "None" is used, again keeping the layout's own media and rotation.
					Set(CONFIG_NAME, "None");
					Set(CANONICAL_MEDIA_NAME, curActiveLayout.CanonicalMediaName);
					Set(PLOT_ROTATION, curActiveLayout.PlotRotation);
				}

				try 
				{
					// Assigned from the settings so that any substitute chosen above is what
					// reaches the layout.
					curActiveLayout.ConfigName = GetString(CONFIG_NAME);
					curActiveLayout.RefreshPlotDeviceInfo();
				}
				catch(System.Exception e)
				{	
					PushbuttonPub.log.Err(null,null, e);
					return false;
				}
				
			}
			finally
			{
				PushbuttonPub.log.End(null);
			}
			return true;
		}
		
		private bool SetLayoutMediaName(AcadLayout curActiveLayout, string sCanonicalMediaName)
		{
			try 
			{	
				string [] availMediaNames = (string[])curActiveLayout.GetCanonicalMediaNames();
				bool bFoundSize = false;

				foreach (string canonicalName in availMediaNames)
				{
					// Mono's registry hands the cached media names back in lower case.
					if (String.Compare(canonicalName, sCanonicalMediaName, true) == 0)
					{
						sCanonicalMediaName = canonicalName;
						bFoundSize = true;
						break;
					}
				}
            
				if (bFoundSize)
				{
					// An empty name that matched is not assigned, but the device info is still
					// refreshed and true returned.
					if(sCanonicalMediaName != "")
					{
						curActiveLayout.CanonicalMediaName = sCanonicalMediaName;
					}
					curActiveLayout.RefreshPlotDeviceInfo();
				}
				else
				{
					PushbuttonPub.log.Log("ZenroRel.AcadPageSetup.SetLayoutMediaName()", "CanonicalMediaName: [Missing: " + sCanonicalMediaName + "]");
					return false;
				}
			} 
			catch (System.Exception e) 
			{
				PushbuttonPub.log.Err("ZenroRel.AcadPageSetup.SetLayoutMediaName()", null, e);
				return false;
			}
			
			return true;
		}
		#endregion
	}

}
