using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// OfficePlugin - Handles installation of pushbutton for Word, Excel and Powerpoint.
	/// </summary>
	public class OfficePlugin : MirilixPlugin
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OfficePlugin(string pOfficeKeyPath)
			: base(pOfficeKeyPath)
		{
			// The constructor calls Init, so the selected state is read from the registry as soon
			// as the object exists.
			Init();
		}

		/// <summary>
		/// Initializes plugin values
		/// </summary>
		public override bool Init()
		{
			try
			{
				FormPbMngr.log.Begin( "OfficePlugin.Init" );
				m_sProductName = "Microsoft Office";
				m_sDescription = "Microsoft Office 2000, XP, 2003.";
				m_sAppFolder = "";
				m_bSelected = false;

				// The key is only read. When it or INSTALL is absent, or INSTALL is not the
				// string "1", the plugin reads as not selected.
				RegistryKey regkey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office");
				if (regkey != null)
				{
					m_bSelected = ((string) regkey.GetValue("INSTALL") == "1");
					regkey.Close();
				}

				m_bIsInitialized = true;
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err( null,null,ex );
			}
			finally
			{
				FormPbMngr.log.End( m_bIsInitialized.ToString() );
			}
			return m_bIsInitialized;
		}

		/// <summary>
		/// Install menus for MS Office
		/// </summary>
		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin( "OfficePlugin.AddMenus" );
				string sKey;
				RegistryKey regkey;

				// The INSTALL flag is written before the per-application keys. If a later step
				// throws, Init will still report the plugin as selected.
				regkey = Registry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office");
				if (regkey != null)
				{
					regkey.SetValue("INSTALL", "1");
					regkey.Close();
				}
			
				// Each host first loses its per-user add-in key. The key is then written under the
				// machine hive, so a single machine-wide registration is left. The delete ignores
				// a missing key.
				sKey = m_sRegKeyPath+"\\Excel\\Addins\\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey(sKey,false);
				regkey = Registry.LocalMachine.CreateSubKey(sKey);
				regkey.SetValue("CommandLineSafe",0);
				regkey.SetValue("Description","Mirilix PDF Office Add-In");
				regkey.SetValue("FriendlyName","MirilixOfficeAddIn");
				// A LoadBehavior of 3 makes the host load the add-in at startup and keep it
				// loaded.
				regkey.SetValue("LoadBehavior",3);
				regkey.Close();
			
				sKey = m_sRegKeyPath+"\\PowerPoint\\Addins\\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey(sKey,false);
				regkey = Registry.LocalMachine.CreateSubKey(sKey);
				regkey.SetValue("CommandLineSafe",0);
				regkey.SetValue("Description","Mirilix PDF Office Add-In");
				regkey.SetValue("FriendlyName","MirilixOfficeAddIn");
				regkey.SetValue("LoadBehavior",3);
				regkey.Close();
			
				sKey = m_sRegKeyPath+"\\Word\\Addins\\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey(sKey,false);
				regkey = Registry.LocalMachine.CreateSubKey(sKey);
				regkey.SetValue("CommandLineSafe",0);
				regkey.SetValue("Description","Mirilix PDF Office Add-In");
				regkey.SetValue("FriendlyName","MirilixOfficeAddIn");
				regkey.SetValue("LoadBehavior",3);
				regkey.Close();
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err( null,null,ex );
				return false;
			}
			finally
			{
				FormPbMngr.log.End( null );
			}
			return true;
		}

		/// <summary>
		/// Delete menus
		/// </summary>
		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin( "OfficePlugin.DeleteMenus" );
				RegistryKey regkey;

				// Clears the INSTALL flag and removes the Excel, PowerPoint and Word add-in keys
				// written by AddMenus. The delete ignores a missing key.
				foreach (string sApp in new string[] { "Excel", "PowerPoint", "Word" })
					Registry.LocalMachine.DeleteSubKey(m_sRegKeyPath+"\\"+sApp+"\\Addins\\MirilixOfficeAddIn.Connect",false);
				regkey = Registry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office");
				if (regkey != null)
				{
					regkey.SetValue("INSTALL", "0");
					regkey.Close();
				}
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err( null,null,ex );
				return false;
			}
			finally
			{
				FormPbMngr.log.End( null );
			}
			return true;
		}
	}
}
