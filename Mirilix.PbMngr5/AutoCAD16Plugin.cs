/*
 * Registers and installs the add-in for a product that loads it through a per-user registry entry
 * and keeps its support and plotter files in a per-user roamable folder. The constructor derives a
 * release string from the product key path, and Init, which the base constructor has already run,
 * compares the per-user loader with the machine's to decide whether the add-in is selected.
 * AddMenus copies the machine's registration values into the current user's Applications key and
 * copies bitmaps, menus and the plotter file into the roamable folder; DeleteMenus removes that
 * key and those files. Both act only when the machine product key has an Applications subkey;
 * otherwise they return true with nothing done.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;


namespace Mirilix.PbMngr5
{
	public class AutoCAD16Plugin : AutoCADPlugin
	{
		/// <summary>
		/// Release segment taken from the product key path by the constructor.
		/// </summary>
		private string m_sVersion;


		/// <summary>
		/// The base constructor has already called Init through virtual dispatch before this body
		/// runs, so Init cannot rely on m_sVersion.
		/// </summary>
		public AutoCAD16Plugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)
		{
			try
			{
				// For a key path A\B\C\R16.2\X the parts are A, B, C, R16.2 and X, so m_sVersion
				// becomes R16.2; a fourth part not starting with R16 is replaced by R16.0.
				string[] pathParts = pAutoCadKeyPath.Split('\\');
				if (null != pathParts && 3 < pathParts.Length)
					m_sVersion = pathParts[3];
				// With fewer than four parts m_sVersion is still null here, so this call throws,
				// and the catch logs it and leaves the field null.
				if (! m_sVersion.StartsWith("R16"))
					m_sVersion = "R16.0";
			}
			catch (System.Exception exc)
			{
				FormPbMngr.log.Err("AutoCAD16Plugin.AutoCAD16Plugin", null, exc);
			}
		}

		public override bool Init()
		{
			RegistryKey rkPathKey;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.Init");
				rkPathKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				// If the AcadLocation value is missing, Length throws; the catch logs it and Init
				// returns false.
				m_sAppFolder = (string)rkPathKey.GetValue("AcadLocation");
				if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
				{
					m_sProductName = (string)rkPathKey.GetValue("ProductName");
					m_sDescription = m_sProductName;

					RegistryKey rkBbKey;
					string sCurrentUserLoader = "";
					string sLocalMachineLoader = "";
					// This is the per-user registration written by AddMenus; when it is absent the
					// loader stays empty and the add-in counts as not selected.
					rkBbKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					if (null != rkBbKey)
					{
						sCurrentUserLoader = (string) rkBbKey.GetValue("LOADER");
						rkBbKey.Close();
					}
					rkBbKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16");
					if (null != rkBbKey)
					{
						sLocalMachineLoader = (string) rkBbKey.GetValue("LOADER");
						rkBbKey.Close();
					}
					// The add-in is selected when the user's loader is the machine's; two missing
					// LOADER values are not.
					m_bSelected = (!string.IsNullOrEmpty(sCurrentUserLoader) && sCurrentUserLoader == sLocalMachineLoader);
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

		/// <summary>
		/// Reads RoamableRootFolder from the current user's copy of the product key. Returns an
		/// empty string when that key is absent, and otherwise the value itself, which is null when
		/// the value is missing.
		/// </summary>
		private string GetRoamAppFolderPath()
		{
			RegistryKey rkAppsKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath);
			string sRoamableFolder = "";
			if (null != rkAppsKey)
			{
				sRoamableFolder = (string) rkAppsKey.GetValue("RoamableRootFolder");
				rkAppsKey.Close();
			}
			return sRoamableFolder;
		}

		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.AddMenus");
				// Only a product with an Applications subkey under the machine key is handled; any
				// other returns true without changes.
				RegistryKey rkAppsKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + @"\Applications");
				if (null != rkAppsKey)
				{
					rkAppsKey.Close();

					RegistryKey rkLmBbKey;
					rkLmBbKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16");
					RegistryKey rkCuBbKey;
					// CreateSubKey opens the key if it already exists, so a repeated install
					// overwrites the three values. The per-user key is created before the machine
					// key is read, so a missing machine key leaves it empty and the method returns
					// false.
					rkCuBbKey = Registry.CurrentUser.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					rkCuBbKey.SetValue("DESCRIPTION", rkLmBbKey.GetValue("DESCRIPTION"));
					rkCuBbKey.SetValue("LOADCTRLS", rkLmBbKey.GetValue("LOADCTRLS"));
					// Init compares LOADER with the machine's value, so this line is what makes
					// the add-in count as selected.
					rkCuBbKey.SetValue("LOADER", rkLmBbKey.GetValue("LOADER"));
					rkCuBbKey.Close();
					rkLmBbKey.Close();

					RegistryKey rkPathKey;
					rkPathKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
					string sBbAppFolder = ((string) rkPathKey.GetValue("InstallFolder"));
					rkPathKey.Close();

					// Runs after the registry work, so a failed copy below leaves the registration
					// in place and the method returns false.
					string sRoamAppFolderPath = GetRoamAppFolderPath();

					string sBbSourcePath = sBbAppFolder + @"\Menus\";
					string sAcSupportPath = sRoamAppFolderPath + @"\Support\";
					string sBbPlotStyleSource = sBbAppFolder + @"\PC3\";
					string sPlotterDrvPath = sRoamAppFolderPath + @"\Plotters\PMP Files\";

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
					File.Copy(sBbPlotStyleSource + BB_PSDRV_PMP, sPlotterDrvPath + BB_PSDRV_PMP, true);

					// Removes compiled add-in menus left from an earlier install, so only the
					// freshly copied sources remain; File.Delete does not throw for a missing
					// file.
					File.Delete(sAcSupportPath + BB_MENU_MNR);
					File.Delete(sAcSupportPath + BB_MENU_MNC);
				}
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
				FormPbMngr.log.Begin("AutoCAD16Plugin.DeleteMenus");
				RegistryKey rkAppsKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + @"\Applications");
				if (null != rkAppsKey)
				{
					rkAppsKey.Close();
					// Passing false lets a missing key pass silently; removing the key clears the
					// loader that Init checks.
					Registry.CurrentUser.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);

					// Uses the same folder lookup as AddMenus, so files are removed from where
					// they were installed as long as RoamableRootFolder has not changed.
					string sRoamAppFolderPath = GetRoamAppFolderPath();

					string sAcSupportPath = sRoamAppFolderPath + @"\Support\";
					string sPlotterDrvPath = sRoamAppFolderPath + @"\Plotters\PMP Files\";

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
					File.Delete(sPlotterDrvPath + BB_PSDRV_PMP);
				}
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
