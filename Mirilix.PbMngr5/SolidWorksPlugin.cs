/*
 * Registers a SolidWorks add-in for the current user by copying a CLSID from a machine-wide
 * Mirilix key into two SolidWorks keys under the current user. Init compares the CLSID with the
 * startup key's default value, AddMenus writes both keys, and DeleteMenus removes them.
 */
using System;
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// SolidWorksPlugin - Handles installation of pushbutton for SolidWorks.
	/// </summary>
	public class SolidWorksPlugin : MirilixPlugin
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SolidWorksPlugin(string pKeyPath)
			: base(pKeyPath)
		{
			Init();
		}
 
		/// <summary>
		/// Initializes plugin values
		/// </summary>
		public override bool Init()
		{
			try
			{
				FormPbMngr.log.Begin( "SolidWorksPlugin.Init" );
				m_sAppFolder = "";

				m_sProductName = "SolidWorks";
				m_sDescription = "SolidWorks 2001, 2001p, 2003, 2004.";

				RegistryKey regkey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks");
				if (regkey != null)
				{
					RegistryKey regkeyapp = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Solidworks\\Startup\\Applications\\Mirilix Pushbutton PDF");
					if (regkeyapp != null)
					{
						// A match requires both keys to exist; two missing values are both null
						// and still match. If either key is absent, m_bSelected keeps its prior
						// value.
						m_bSelected = ((string)regkey.GetValue("CLSID")==(string)regkeyapp.GetValue(""));
						regkeyapp.Close();
					}
					regkey.Close();
				}

				// Skipped when a read throws, so the method then returns the prior value.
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
		/// Install menus for SolidWorks
		/// </summary>
		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin( "SolidWorksPlugin.AddMenus" );
				RegistryKey regkey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks");
				// Without the machine key, nothing is written and true is still returned.
				if (regkey != null)
				{
					string sGUID = (string)regkey.GetValue("CLSID");
					regkey.Close();
					regkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Solidworks\\Startup\\Applications\\Mirilix Pushbutton PDF");
					if (regkey != null)
					{
						// This is the value Init compares. A missing CLSID leaves sGUID null, so
						// SetValue throws and false is returned.
						regkey.SetValue("",sGUID);
						regkey.Close();
					}
					regkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Solidworks\\Applications\\Mirilix Pushbutton PDF");
					if (regkey != null)
					{
						regkey.SetValue("CLSID",sGUID);
						regkey.Close();
					}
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

		/// <summary>
		/// Delete menus
		/// </summary>
		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin( "SolidWorksPlugin.DeleteMenus" );
				// A key with subkeys makes DeleteSubKey throw; false is returned and the second
				// key stays.
				Registry.CurrentUser.DeleteSubKey("SOFTWARE\\Solidworks\\Startup\\Applications\\Mirilix Pushbutton PDF",false);
				// Both keys AddMenus wrote under the current user. Missing keys are ignored.
				Registry.CurrentUser.DeleteSubKey("SOFTWARE\\Solidworks\\Applications\\Mirilix Pushbutton PDF",false);
			}
			catch(Exception ex)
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
