/*
 * Handles the LT product whose support folder sits under its install folder, given by the Location
 * value. Unlike the full product, nothing is registered. AddMenus copies bitmaps and the LT
 * variant of the add-in menu into the support folder, backs up the product's own menu under
 * BB_aclt names, and appends the add-in menu to it. DeleteMenus removes the add-in files and
 * copies the backups back over the merged menus. Init marks the add-in as selected when the backup
 * menu exists, so the backups double as the record of the installed state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;


namespace Mirilix.PbMngr5
{
	public class AutoCADLtPlugin : AutoCADPlugin
	{
		/// <summary>
		/// Source names of the LT menu in the add-in's Menus folder.
		/// </summary>
		protected const string BB_LT_MENU_MNS = "PbPDFLt.mns";
		protected const string BB_LT_MENU_MNU = "PbPDFLt.mnu";
		protected const string BB_LT_MENU_MNC = "PbPDFLt.mnc";
		protected const string BB_LT_MENU_MNR = "PbPDFLt.mnr";

		/// <summary>
		/// The product's own menu files, which AddMenus extends and DeleteMenus restores from the
		/// BB_aclt backups.
		/// </summary>
		protected const string ACAD_MENU_MNS = "aclt.mns";
		protected const string ACAD_MENU_MNU = "aclt.mnu";
		protected const string ACAD_MENU_MNR = "aclt.mnr";
		protected const string ACAD_MENU_MNC = "aclt.mnc";


		public AutoCADLtPlugin(string pAutoCADKeyPath) : base(pAutoCADKeyPath)	{}

		public override bool Init()
		{
			RegistryKey rkPathKey = null;
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.Init");
				rkPathKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				// If the key or its Location value is missing, a member access throws; the catch
				// logs it and Init returns false.
				m_sAppFolder = (string)rkPathKey.GetValue("Location");
				if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
				{
					m_sProductName = (string)rkPathKey.GetValue("ProductName");
					m_sDescription = "AutoCAD LT 2002.";

					// True only between a successful AddMenus, which creates this backup, and the
					// DeleteMenus that deletes it.
					m_bSelected = File.Exists(m_sAppFolder + @"\Support\BB_aclt.mnu");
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
				FormPbMngr.log.Begin("AutoCADLtPlugin.AddMenus");
				RegistryKey rkPathKey;
				// If the add-in key is missing, GetValue is called on null and throws; the catch
				// logs it and the method returns false before any copy.
				rkPathKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				string sBbAppFolder = ((string) rkPathKey.GetValue("InstallFolder"));
				rkPathKey.Close();

				string sBbSourcePath = sBbAppFolder + @"\Menus\";
				string sAcSupportPath = m_sAppFolder + @"\Support\";

				File.Copy(sBbSourcePath + BB_PDF_SM_BMP, sAcSupportPath + BB_PDF_SM_BMP, true);
				File.Copy(sBbSourcePath + BB_PDF_LG_BMP, sAcSupportPath + BB_PDF_LG_BMP, true);
				File.Copy(sBbSourcePath + BB_SET_SM_BMP, sAcSupportPath + BB_SET_SM_BMP, true);
				File.Copy(sBbSourcePath + BB_SET_LG_BMP, sAcSupportPath + BB_SET_LG_BMP, true);

				File.Copy(sBbSourcePath + BB_LT_MENU_MNS, sAcSupportPath + BB_MENU_MNS, true);
				File.Copy(sBbSourcePath + BB_LT_MENU_MNU, sAcSupportPath + BB_MENU_MNU, true);

				// No overwrite, so an existing backup is never replaced by an already merged menu;
				// if a backup exists the copy throws and nothing is merged. Compiled menus may be
				// absent, so their errors are ignored.
				File.Copy(sAcSupportPath + ACAD_MENU_MNS, sAcSupportPath + "BB_aclt.mns", false);
				File.Copy(sAcSupportPath + ACAD_MENU_MNU, sAcSupportPath + "BB_aclt.mnu", false);
				try
				{
				File.Copy(sAcSupportPath + ACAD_MENU_MNR, sAcSupportPath + "BB_aclt.mnr", false);
				File.Copy(sAcSupportPath + ACAD_MENU_MNC, sAcSupportPath + "BB_aclt.mnc", false);
				}
				catch (System.Exception)
				{}

				// The first argument receives the text and the second is read, so the add-in menu
				// ends up appended to the product menu.
				FileAppend(sAcSupportPath + ACAD_MENU_MNS, sAcSupportPath + BB_MENU_MNS);
				FileAppend(sAcSupportPath + ACAD_MENU_MNU, sAcSupportPath + BB_MENU_MNU);
				// Removes the compiled menus built from the unmerged sources; File.Delete does not
				// throw for a missing file.
				File.Delete(sAcSupportPath + ACAD_MENU_MNR);
				File.Delete(sAcSupportPath + ACAD_MENU_MNC);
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
				FormPbMngr.log.Begin("AutoCADLtPlugin.DeleteMenus");
				string sAcSupportPath = m_sAppFolder + @"\Support\";

				File.Delete(sAcSupportPath + BB_PDF_SM_BMP);
				File.Delete(sAcSupportPath + BB_PDF_LG_BMP);
				File.Delete(sAcSupportPath + BB_SET_SM_BMP);
				File.Delete(sAcSupportPath + BB_SET_LG_BMP);
				// AddMenus copies the variant menus under the common names.
				File.Delete(sAcSupportPath + BB_MENU_MNS);
				File.Delete(sAcSupportPath + BB_MENU_MNU);

				// With no backup this copy throws, the add-in files deleted above stay deleted,
				// and the method returns false.
				File.Copy(sAcSupportPath + "BB_aclt.mns", sAcSupportPath + ACAD_MENU_MNS, true);
				File.Copy(sAcSupportPath + "BB_aclt.mnu", sAcSupportPath + ACAD_MENU_MNU, true);
				try
				{
				File.Copy(sAcSupportPath + "BB_aclt.mnr", sAcSupportPath + ACAD_MENU_MNR, true);
				File.Copy(sAcSupportPath + "BB_aclt.mnc", sAcSupportPath + ACAD_MENU_MNC, true);
				}
				catch (System.Exception)
				{}

				// Deleting the backups turns Init's selection test false again; File.Delete
				// tolerates missing compiled backups.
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
