/*
 * Installs and removes the add-in's toolbar bitmaps and LT menu for a product whose support files
 * sit under the current user's application data folder rather than under its install folder. Init
 * reads the product key, builds that per-user folder, and reports the add-in as selected when a
 * backup of the original menu exists there. AddMenus and DeleteMenus both build their paths from
 * that folder, so Init must have succeeded first. AddMenus backs up the product's menu and appends
 * the add-in menu to it, and DeleteMenus copies the backup back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;


namespace Mirilix.PbMngr5
{
	public class AutoCAD16LtPlugin : AutoCADLtPlugin
	{
		/// <summary>
		/// Per-user folder built by Init, and set only when the Location value is usable; otherwise
		/// it stays null.
		/// </summary>
		private string m_sAppDataFolder;

		public AutoCAD16LtPlugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)	{}

		public override bool Init()
		{
			RegistryKey rkPathKey = null;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.Init");
				// If the key or its Location value is missing, a member access below throws; the
				// catch logs it and Init returns false.
				rkPathKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				m_sAppFolder = (string)rkPathKey.GetValue("Location");
				if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
				{
					m_sProductName = (string)rkPathKey.GetValue("ProductName");
					m_sDescription = "AutoCAD LT 2004.";

					// For ProductName P and LangAbbrev enu this gives <AppData>\Autodesk\P\R9\enu,
					// and its Support subfolder holds the menus.
					m_sAppDataFolder = GetCurrentUserAppDataPath() + @"\Autodesk\" + m_sProductName + @"\R9\" + (string)rkPathKey.GetValue("LangAbbrev");
					// The backup exists only between a successful AddMenus and the DeleteMenus
					// that removes it, so its presence stands for the installed state.
					m_bSelected = File.Exists(m_sAppDataFolder + @"\Support\BB_aclt.mnu");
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
				if (rkPathKey != null) rkPathKey.Close();
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}
			return m_bIsInitialized;
		}


		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.AddMenus");
				RegistryKey rkPathKey;
				rkPathKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				// Without the add-in's own key there is no source folder, so nothing is copied and
				// the call returns false.
				if (null != rkPathKey)
				{
					string sBbSourcePath = ((string) rkPathKey.GetValue("InstallFolder")) + @"\Menus\";
					string sAcSupportPath = m_sAppDataFolder + @"\Support\";
					rkPathKey.Close();

					File.Copy(sBbSourcePath + BB_PDF_SM_BMP, sAcSupportPath + BB_PDF_SM_BMP, true);
					File.Copy(sBbSourcePath + BB_PDF_LG_BMP, sAcSupportPath + BB_PDF_LG_BMP, true);
					File.Copy(sBbSourcePath + BB_SET_SM_BMP, sAcSupportPath + BB_SET_SM_BMP, true);
					File.Copy(sBbSourcePath + BB_SET_LG_BMP, sAcSupportPath + BB_SET_LG_BMP, true);

					File.Copy(sBbSourcePath + BB_LT_MENU_MNS, sAcSupportPath + BB_MENU_MNS, true);
					File.Copy(sBbSourcePath + BB_LT_MENU_MNU, sAcSupportPath + BB_MENU_MNU, true);

					// No overwrite keeps the first backup of the unmerged menus; a second install
					// throws here before merging again. Compiled menus may be absent, so their
					// errors are ignored.
					File.Copy(sAcSupportPath + ACAD_MENU_MNS, sAcSupportPath + "BB_aclt.mns", false);
					File.Copy(sAcSupportPath + ACAD_MENU_MNU, sAcSupportPath + "BB_aclt.mnu", false);
					try
					{
					File.Copy(sAcSupportPath + ACAD_MENU_MNR, sAcSupportPath + "BB_aclt.mnr", false);
					File.Copy(sAcSupportPath + ACAD_MENU_MNC, sAcSupportPath + "BB_aclt.mnc", false);
					}
					catch (System.Exception)
					{}

					// Appends the add-in menu (second argument) to the end of the product menu
					// (first), so the two become one menu.
					FileAppend(sAcSupportPath + ACAD_MENU_MNS, sAcSupportPath + BB_MENU_MNS);
					FileAppend(sAcSupportPath + ACAD_MENU_MNU, sAcSupportPath + BB_MENU_MNU);
					// Removes the compiled menus built from the unmerged sources; File.Delete does
					// not throw for a missing file.
					File.Delete(sAcSupportPath + ACAD_MENU_MNR);
					File.Delete(sAcSupportPath + ACAD_MENU_MNC);
				}
				else
					return false;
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
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.DeleteMenus");
				string sAcSupportPath = m_sAppDataFolder + @"\Support\";

				File.Delete(sAcSupportPath + BB_PDF_SM_BMP);
				File.Delete(sAcSupportPath + BB_PDF_LG_BMP);
				File.Delete(sAcSupportPath + BB_SET_SM_BMP);
				File.Delete(sAcSupportPath + BB_SET_LG_BMP);
				File.Delete(sAcSupportPath + BB_MENU_MNS);
				File.Delete(sAcSupportPath + BB_MENU_MNU);

				// Copies the unmerged sources back over the merged ones; with no backup this
				// throws, the add-in files deleted above stay deleted, and the method returns
				// false.
				File.Copy(sAcSupportPath + "BB_aclt.mns", sAcSupportPath + ACAD_MENU_MNS, true);
				File.Copy(sAcSupportPath + "BB_aclt.mnu", sAcSupportPath + ACAD_MENU_MNU, true);
				try
				{
				File.Copy(sAcSupportPath + "BB_aclt.mnr", sAcSupportPath + ACAD_MENU_MNR, true);
				File.Copy(sAcSupportPath + "BB_aclt.mnc", sAcSupportPath + ACAD_MENU_MNC, true);
				}
				catch (System.Exception)
				{}

				// Removing the backups makes Init report the add-in as not selected; File.Delete
				// tolerates the compiled backups being absent.
				File.Delete(sAcSupportPath + "BB_aclt.mns");
				File.Delete(sAcSupportPath + "BB_aclt.mnu");
				File.Delete(sAcSupportPath + "BB_aclt.mnr");
				File.Delete(sAcSupportPath + "BB_aclt.mnc");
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
