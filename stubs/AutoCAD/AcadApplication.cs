// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
using System;
using System.Collections;
using System.IO;

namespace AutoCAD
{
	/// <summary>Raised after a drawing has been opened; FileName is its full name.</summary>
	public delegate void _DAcadApplicationEvents_EndOpenEventHandler(string FileName);

	/// <summary>Raised after a drawing has been saved; FileName is the file written.</summary>
	public delegate void _DAcadApplicationEvents_EndSaveEventHandler(string FileName);

	/// <summary>
	/// The host application. The host program makes one over a folder that stands for AutoCAD's
	/// own folders (Plotters, Plotters\PMP Files, Plot Styles, Drv under it) and opens drawing
	/// description files (see AcadDocument) through Documents.
	/// </summary>
	public class AcadApplication
	{
		internal AcadDocuments		m_oDocuments;
		private AcadPreferences		m_oPreferences;
		internal AcadDocument		m_oActiveDocument = null;

		public event _DAcadApplicationEvents_EndOpenEventHandler EndOpen;
		public event _DAcadApplicationEvents_EndSaveEventHandler EndSave;

		/// <summary>AutoCAD started by the add-in itself (CreateNativeApp): its folders under the temp folder.</summary>
		public AcadApplication() : this(Path.Combine(Path.GetTempPath(), "AutoCAD"))
		{
		}

		public AcadApplication(string pRootFolder)
		{
			m_oDocuments = new AcadDocuments(this);
			m_oPreferences = new AcadPreferences(this, pRootFolder);
		}

		public AcadApplication Application
		{
			get { return this; }
		}

		public AcadDocuments Documents
		{
			get { return m_oDocuments; }
		}

		/// <summary>The drawing opened last, or null when none is open.</summary>
		public AcadDocument ActiveDocument
		{
			get { return m_oActiveDocument; }
		}

		public AcadPreferences Preferences
		{
			get { return m_oPreferences; }
		}

		/// <summary>The release this stand-in plays: AutoCAD 2006 (R16.2).</summary>
		public string Version
		{
			get { return "16.2s (LMS Tech)"; }
		}

		/// <summary>Closes every drawing without saving.</summary>
		public void Quit()
		{
			foreach (AcadDocument lDoc in new ArrayList(m_oDocuments.m_oDocs))
			{
				lDoc.Close(false, null);
			}
		}

		internal void OnEndOpen(string pFileName)
		{
			if (EndOpen != null)
				EndOpen(pFileName);
		}

		internal void OnEndSave(string pFileName)
		{
			if (EndSave != null)
				EndSave(pFileName);
		}
	}

	public class AcadDocuments
	{
		private AcadApplication		m_oApp;
		internal ArrayList			m_oDocs = new ArrayList();

		internal AcadDocuments(AcadApplication pApp)
		{
			m_oApp = pApp;
		}

		/// <summary>
		/// Opens a drawing description file and makes it the active drawing; a drawing already open
		/// is made active again. In single document mode the open drawing is closed first, unsaved.
		/// ReadOnly and Password are accepted and not used.
		/// </summary>
		public AcadDocument Open(string Name, object ReadOnly, object Password)
		{
			string lFullName = Path.GetFullPath(Name);
			foreach (AcadDocument lOpen in m_oDocs)
			{
				if (lOpen.FullName == lFullName)
				{
					m_oApp.m_oActiveDocument = lOpen;
					return lOpen;
				}
			}

			if (m_oApp.Preferences.System.SingleDocumentMode)
			{
				m_oApp.Quit();
			}

			AcadDocument lDoc = new AcadDocument(m_oApp, lFullName);
			m_oDocs.Add(lDoc);
			m_oApp.m_oActiveDocument = lDoc;
			m_oApp.OnEndOpen(lFullName);
			return lDoc;
		}

		internal void Remove(AcadDocument pDoc)
		{
			m_oDocs.Remove(pDoc);
			if (m_oApp.m_oActiveDocument == pDoc)
			{
				m_oApp.m_oActiveDocument = m_oDocs.Count > 0 ? (AcadDocument)m_oDocs[m_oDocs.Count - 1] : null;
			}
		}
	}

	public class AcadPreferences
	{
		private AcadPreferencesFiles		m_oFiles;
		private AcadPreferencesSystem		m_oSystem;
		private AcadPreferencesProfiles		m_oProfiles = new AcadPreferencesProfiles();

		internal AcadPreferences(AcadApplication pApp, string pRootFolder)
		{
			m_oFiles = new AcadPreferencesFiles(pRootFolder);
			m_oSystem = new AcadPreferencesSystem(pApp);
		}

		public AcadPreferencesFiles Files
		{
			get { return m_oFiles; }
		}

		public AcadPreferencesSystem System
		{
			get { return m_oSystem; }
		}

		public AcadPreferencesProfiles Profiles
		{
			get { return m_oProfiles; }
		}
	}

	/// <summary>
	/// The search folders. They start under the application's root folder, as AutoCAD's start under
	/// its per-user folder, and can be changed.
	/// </summary>
	public class AcadPreferencesFiles
	{
		internal AcadPreferencesFiles(string pRootFolder)
		{
			PrinterConfigPath = Path.Combine(pRootFolder, "Plotters");
			PrinterDescPath = Path.Combine(PrinterConfigPath, "PMP Files");
			PrinterStyleSheetPath = Path.Combine(pRootFolder, "Plot Styles");
			DriversPath = Path.Combine(pRootFolder, "Drv");
		}

		/// <summary>The folder whose .pc3 files are the plot devices.</summary>
		public string PrinterConfigPath { get; set; }

		/// <summary>The folder of the .pmp paper description files.</summary>
		public string PrinterDescPath { get; set; }

		/// <summary>The folder whose .ctb and .stb files are the plot style tables.</summary>
		public string PrinterStyleSheetPath { get; set; }

		/// <summary>The driver folders, separated by ';'.</summary>
		public string DriversPath { get; set; }
	}

	public class AcadPreferencesSystem
	{
		private AcadApplication		m_oApp;
		private bool				m_bSingleDocumentMode = false;

		internal AcadPreferencesSystem(AcadApplication pApp)
		{
			m_oApp = pApp;
		}

		/// <summary>
		/// One drawing at a time. Like AutoCAD, the mode can't be switched on while more than one
		/// drawing is open.
		/// </summary>
		public bool SingleDocumentMode
		{
			get { return m_bSingleDocumentMode; }
			set
			{
				if (value && m_oApp.Documents.m_oDocs.Count > 1)
					throw new InvalidOperationException("Single document mode needs one drawing open at most.");
				m_bSingleDocumentMode = value;
			}
		}
	}

	public class AcadPreferencesProfiles
	{
		/// <summary>The profile in use: AutoCAD's unnamed default profile.</summary>
		public string ActiveProfile
		{
			get { return "<<Unnamed Profile>>"; }
		}
	}
}
