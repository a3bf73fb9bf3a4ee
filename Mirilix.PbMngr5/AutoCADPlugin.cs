/*
 * Registers and installs the add-in for a full product whose support and driver folders sit under
 * the folder named by AcadLocation. Registration is a machine-wide Applications\PushbuttonPDF
 * subkey of the product key, whose REGPATH value points at the add-in's ARX key. Init reports the
 * add-in as selected when that value matches. AddMenus writes the value and copies bitmaps, menus
 * and the plotter file, while DeleteMenus removes the key and those files. The constructor runs
 * Init, so every plugin in this hierarchy is initialized as soon as it is built. Two static
 * helpers find and copy the add-in's plotter configuration files.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
	public class AutoCADPlugin : MirilixPlugin
	{
		/// <summary>
		/// Machine and user key of the add-in itself; its machine InstallFolder value is the source
		/// folder of every copied file.
		/// </summary>
		public const string REG_KEY_ACAD_APP	= @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
		/// <summary>
		/// The exact string that AddMenus writes to REGPATH and Init compares against.
		/// </summary>
		protected const string REG_KEY_ARX_PATH		= @"\\HKEY_LOCAL_MACHINE\Software\Mirilix Software\Pushbutton PDF\AutoCAD\ARX";
		/// <summary>
		/// Appended to a product key path to name the add-in's registration under that product's
		/// Applications key.
		/// </summary>
		protected const string REG_KEY_ARX_SUBPATH	= @"\Applications\PushbuttonPDF";
		/// <summary>
		/// Stored as a DWORD because SetValue receives an int.
		/// </summary>
		protected const int REG_KEY_ARX_LOADCTRLS = 2;

		protected const string BB_PDF_SM_BMP = "BbPdfSm.bmp";
		protected const string BB_PDF_LG_BMP = "BbPdfLg.bmp";

		protected const string BB_SET_SM_BMP = "BbSetSm.bmp";
		protected const string BB_SET_LG_BMP = "BbSetLg.bmp";

		protected const string BB_BAT_SM_BMP = "BbBatSm.bmp";
		protected const string BB_BAT_LG_BMP = "BbBatLg.bmp";

		protected const string BB_OLP_SM_BMP = "BbOLPSm.bmp";
		protected const string BB_OLP_LG_BMP = "BbOLPLg.bmp";

		/// <summary>
		/// Common names of the add-in menu in the product's support folder; the .mnc and .mnr files
		/// are only ever deleted, never copied.
		/// </summary>
		protected const string BB_MENU_MNS = "PbPDF.mns";
		protected const string BB_MENU_MNU = "PbPDF.mnu";
		protected const string BB_MENU_MNC = "PbPDF.mnc";
		protected const string BB_MENU_MNR = "PbPDF.mnr";

		protected const string BB_PSDRV_PMP = "Mirilix.pmp";

		/// <summary>
		/// The six files that CopyPC3FilesToFolder copies.
		/// </summary>
		protected const string PC3_PS6_HIGH = "Mirilix PS6 HighRes.pc3";
		protected const string PC3_PS6_MID = "Mirilix PS6 MidRes.pc3";
		protected const string PC3_PS7_HIGH = "Mirilix PS7 HighRes.pc3";
		protected const string PC3_PS7_MID = "Mirilix PS7 MidRes.pc3";
		protected const string PC3_PS8_HIGH = "Mirilix PS8 HighRes.pc3";
		protected const string PC3_PS8_MID = "Mirilix PS8 MidRes.pc3";


		/// <summary>
		/// Returns the add-in's InstallFolder plus \PC3, or an empty string when the machine key is
		/// absent. With pDefault false, a per-user PC3Path value replaces it. For example,
		/// InstallFolder C:\X gives C:\X\PC3, a user PC3Path of D:\Y gives D:\Y, and a missing
		/// PC3Path keeps C:\X\PC3.
		/// </summary>
		public static string GetPC3Folder(bool pDefault)
		{
			string sPath = "";
			RegistryKey regKey;
			regKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
			if (null != regKey)
			{
				sPath = ((string) regKey.GetValue("InstallFolder")) + @"\PC3";
				regKey.Close();
			}
			if(!pDefault)
			{
				regKey = Registry.CurrentUser.OpenSubKey(REG_KEY_ACAD_APP);
				if (null != regKey)
				{
					sPath = (string) regKey.GetValue("PC3Path", sPath);
					regKey.Close();
				}
			}
			return sPath;
		}

		/// <summary>
		/// Copies from the machine default folder rather than the per-user one, overwriting files
		/// of the same name; the destination is passed without a trailing separator. Copying stops
		/// at the first failure, leaves earlier copies in place, logs the error and returns false.
		/// </summary>
		public static bool CopyPC3FilesToFolder(string pDestFolder)
		{
			try
			{
				string sSourceFolder = GetPC3Folder(true) + @"\";
				pDestFolder += @"\";
				File.Copy(sSourceFolder + PC3_PS6_HIGH, pDestFolder + PC3_PS6_HIGH, true);
				File.Copy(sSourceFolder + PC3_PS6_MID,	pDestFolder + PC3_PS6_MID,	true);
				File.Copy(sSourceFolder + PC3_PS7_HIGH, pDestFolder + PC3_PS7_HIGH, true);
				File.Copy(sSourceFolder + PC3_PS7_MID,	pDestFolder + PC3_PS7_MID,	true);
				File.Copy(sSourceFolder + PC3_PS8_HIGH, pDestFolder + PC3_PS8_HIGH, true);
				File.Copy(sSourceFolder + PC3_PS8_MID,	pDestFolder + PC3_PS8_MID,	true);
			}
			catch(Exception exc)
			{
				FormPbMngr.log.Err("AutoCADPlugin.CopyPC3FilesToFolder", null, exc);
				return false;
			}
			return true;
		}


		public AutoCADPlugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)
		{
			// Virtual call: the most derived override runs here, after the MirilixPlugin
			// constructor has set the key path but before any derived constructor body.
			Init();
		}

		public override bool Init()
		{
			RegistryKey rkPathKey;
			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.Init");
				// If the product key is missing, the next line throws; the catch logs it and Init
				// returns false.
				rkPathKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				m_sAppFolder = (string)rkPathKey.GetValue("AcadLocation");
				// determine if path is empty
				if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
				{
					m_sProductName = (string)rkPathKey.GetValue("ProductName");
					m_sDescription = m_sProductName;

					// if we can successfully open the Registry key, set the selected status (which was false)
					RegistryKey rkBbKey;
					// Without this subkey m_bSelected keeps its earlier value, which is false
					// right after construction.
					rkBbKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					if (null != rkBbKey)
					{
						m_bSelected = ((string) rkBbKey.GetValue("REGPATH")) == REG_KEY_ARX_PATH;
						rkBbKey.Close();
					}

					m_bIsInitialized = true;
				}

				rkPathKey.Close();
			}
			catch (System.Exception exc)
			{
				FormPbMngr.log.Err(null, null, exc);
			}
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}
			return m_bIsInitialized;
		}

		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.AddMenus");
				// Register ARX
				RegistryKey rkBbKey;
				// CreateSubKey opens an existing key, so a repeated install only rewrites the two
				// values.
				rkBbKey = Registry.LocalMachine.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
				rkBbKey.SetValue("REGPATH", REG_KEY_ARX_PATH);
				rkBbKey.SetValue("LOADCTRLS", REG_KEY_ARX_LOADCTRLS);
				rkBbKey.Close();

				// Copy the needed files
				RegistryKey rkAutoCAD;
				// If the add-in key is missing, GetValue throws after the registration has been
				// written; the method then returns false and leaves the key in place.
				rkAutoCAD = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				string sBbAppFolder = ((string) rkAutoCAD.GetValue("InstallFolder"));
				rkAutoCAD.Close();

				string sBbSourcePath = sBbAppFolder + @"\Menus\";
				string sAcSupportPath = m_sAppFolder + @"\Support\";
				string sBbPlotStyleSource = sBbAppFolder + @"\PC3\";
				string sAcPmpPath = m_sAppFolder + @"\Drv\";

				File.Copy(sBbSourcePath + BB_PDF_SM_BMP, sAcSupportPath + BB_PDF_SM_BMP, true);
				File.Copy(sBbSourcePath + BB_PDF_LG_BMP, sAcSupportPath + BB_PDF_LG_BMP, true);
				File.Copy(sBbSourcePath + BB_SET_SM_BMP, sAcSupportPath + BB_SET_SM_BMP, true);
				File.Copy(sBbSourcePath + BB_SET_LG_BMP, sAcSupportPath + BB_SET_LG_BMP, true);
				File.Copy(sBbSourcePath + BB_BAT_SM_BMP, sAcSupportPath + BB_BAT_SM_BMP, true);
				File.Copy(sBbSourcePath + BB_BAT_LG_BMP, sAcSupportPath + BB_BAT_LG_BMP, true);
				File.Copy(sBbSourcePath + BB_OLP_SM_BMP, sAcSupportPath + BB_OLP_SM_BMP, true);
				File.Copy(sBbSourcePath + BB_OLP_LG_BMP, sAcSupportPath + BB_OLP_LG_BMP, true);

				File.Copy(sBbSourcePath + BB_MENU_MNS, sAcSupportPath + BB_MENU_MNS, true);
				File.Copy(sBbSourcePath + BB_MENU_MNU, sAcSupportPath + BB_MENU_MNU, true);
				// The plotter file goes to the product's Drv folder rather than to Support.
				File.Copy(sBbPlotStyleSource + BB_PSDRV_PMP, sAcPmpPath + BB_PSDRV_PMP, true);

				// Removes compiled add-in menus left from an earlier install, so only the freshly
				// copied sources remain; File.Delete does not throw for a missing file.
				File.Delete(sAcSupportPath + BB_MENU_MNR);
				File.Delete(sAcSupportPath + BB_MENU_MNC);
			}
			catch (System.Exception exc)
			{
				FormPbMngr.log.Err(null, null, exc);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			return true;
		}

		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.DeleteMenus");
				// Registration is removed first; passing false lets a missing key pass silently,
				// and Init then finds no REGPATH.
				Registry.LocalMachine.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);

				RegistryKey rkAutoCAD;
				rkAutoCAD = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				string sBbAppFolder = ((string) rkAutoCAD.GetValue("InstallFolder"));
				rkAutoCAD.Close();

				string sAcSupportPath = m_sAppFolder + @"\Support\";
				string sAcPmpPath = m_sAppFolder + @"\Drv\";

				File.Delete(sAcSupportPath + BB_PDF_SM_BMP);
				File.Delete(sAcSupportPath + BB_PDF_LG_BMP);
				File.Delete(sAcSupportPath + BB_SET_SM_BMP);
				File.Delete(sAcSupportPath + BB_SET_LG_BMP);
				File.Delete(sAcSupportPath + BB_BAT_SM_BMP);
				File.Delete(sAcSupportPath + BB_BAT_LG_BMP);
				File.Delete(sAcSupportPath + BB_OLP_SM_BMP);
				File.Delete(sAcSupportPath + BB_OLP_LG_BMP);

				File.Delete(sAcSupportPath + BB_MENU_MNS);
				File.Delete(sAcSupportPath + BB_MENU_MNU);
				File.Delete(sAcSupportPath + BB_MENU_MNR);
				File.Delete(sAcSupportPath + BB_MENU_MNC);
				File.Delete(sAcPmpPath + BB_PSDRV_PMP);
			}
			catch (System.Exception exc)
			{
				FormPbMngr.log.Err(null, null, exc);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}

			return true;
		}
	}
}
