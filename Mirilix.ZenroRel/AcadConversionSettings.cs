using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.ZenroRel
{
	/// <summary>
	/// Registry values are mirrored into the settings store on construction and written back by
	/// Update; m_key is reused for each subkey and closed after each group.
	/// </summary>
	public class AcadConversionSettings : Mirilix.SDK.AConversionSettings
	{
		public const string TRANS_TEXT_HLINKS = "TransferTextHlinks";
		public const string TRANS_DRAW_HLINKS = "TransferDrawingHlinks";
		public const string TRANS_BLOCK_HLINKS = "TransferBlockHlinks";
		public const string TRANS_VPORT_HLINKS = "TransferVPortHlinks";
		public const string TRANS_ATTRIBUTES = "TransferAttributes";
		public const string OPEN_IN_VIEWER = "OpenInViewer";
		public const string WHAT_TO_PLOT = "WhatToPlot";
		public const string PROMPT_FILENAME = "PromptForFileName";
		public const string DELETE_PS = "DeleteTargetPs";
		public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
		public const string LAST_PDF_FOLDER = "LastPDFFolder";
		public const string INCLUDE_MODEL = "IncludeModel";
		public const string APPEND_LAYOUT_NAME = "AppendLayoutName";
		RegistryKey m_key = null;

		public AcadConversionSettings()
		{
			Reload();
		}

		#region Registry functions
		/// <summary>
		/// A missing value gives the default, and a failed read also falls back to it, so a stored
		/// empty string is kept as empty.
		/// </summary>
		private void MirrorRegValue(string key, object def)
		{
			string value = null;
			try
			{
				// A registry value of a non-string kind (such as a DWORD) makes this cast throw,
				// and the default is used instead of the stored value.
				value = (string)m_key.GetValue(key, def);
			}
			catch (Exception)
			{
				value = (string)def;	// unable to read registry for some reason
			}
			// A null default with no registry value leaves the setting untouched rather than
			// setting it to null.
			if (value != null)
				Set(key, value);
		}

		private void MirrorRegFromSetting(string key)
    {
      // A setting that was never set gives null, and the registry value is then left as it was
      // instead of being erased.
      string val = GetString(key);
      if (val != null)
      {
        try
        {
          m_key.SetValue(key,val);
        }
        catch (Exception)
        {
          // nothing we can do if registry write fails for some reason
        }
      }
    }
		#endregion

		#region Override events
		[DispId(1)]
		public override int Update()
		{
     // write settings to registry and configuration from xml
			int ret = 0;
			try
			{
				Mirilix.SDK.PushbuttonPub.log.Begin("ZenroRel.AcadConversionSettings.Update()");

				// Only settings already pushed to the job options are saved by this call; the
				// image and line merge values copied into m_oJobOpts below need the separate Save
				// at the end.
				UpdateSettings();	// flush to xml first, which also saves job pdf options

				// write our relevant settings to registry
				m_key = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
				// sub key won't be null unless login security issue
				if (m_key != null)
				{
					MirrorRegFromSetting(TRANS_TEXT_HLINKS);
					MirrorRegFromSetting(TRANS_DRAW_HLINKS);
					MirrorRegFromSetting(TRANS_BLOCK_HLINKS);
					MirrorRegFromSetting(TRANS_VPORT_HLINKS);
					MirrorRegFromSetting(TRANS_ATTRIBUTES);
					MirrorRegFromSetting(WHAT_TO_PLOT);		// Layout(0),Layouts(1),Sheet Set(2),View(3)
					MirrorRegFromSetting(USE_LAST_PDF_FOLDER);
					MirrorRegFromSetting(LAST_PDF_FOLDER);
					MirrorRegFromSetting(INCLUDE_MODEL);
					MirrorRegFromSetting(APPEND_LAYOUT_NAME);

					m_key.Close();
				}

				string path = base.GetString("BrewRegPath");
				m_key = Registry.CurrentUser.CreateSubKey(path);
				if (m_key != null)
				{
					MirrorRegFromSetting(OPEN_IN_VIEWER);
					MirrorRegFromSetting("LineQuality");
					MirrorRegFromSetting(PROMPT_FILENAME);
          MirrorRegFromSetting(DELETE_PS);
          MirrorRegFromSetting("DefaultFileType");
          MirrorRegFromSetting("ColorDepth");
					m_key.Close();
				}

				// flush job options to xml
				m_oJobOpts.ImageCompression = GetInt("ImageCompType");
				m_oJobOpts.JpegQuality = GetInt("ImageJpegQuality");
				m_oJobOpts.ImageResolution = GetInt("ImageResDPI");
				m_oJobOpts.ImageAliasingText = GetInt("ImageAliasText");
				m_oJobOpts.ImageAliasingGraphics = GetInt("ImageAliadGraphics");
				m_oJobOpts.LineMergeOn = GetBool("LineMergeOn");
				m_oJobOpts.BlendMode = GetInt("LineMergeBlendMode");
				m_oJobOpts.BlendAlpha = GetDouble("LineMergeAlpha");

				m_oJobOpts.Save();
			}
			catch (Exception e)
			{
				Mirilix.SDK.PushbuttonPub.log.Err(null, null, e);
				// Any failure gives -1, including one partway through, after some registry values
				// have already been written.
				ret = -1;
			}
			finally
			{
				Mirilix.SDK.PushbuttonPub.log.End(ret.ToString());
			}

			return ret;
		}

		[DispId(2)]
		public override void Restore()
		{
			try
			{
				Mirilix.SDK.PushbuttonPub.log.Begin("ZenroRel.AcadConversionSettings.Restore()");

				RestoreSettings();
			}
			catch (Exception e)
			{
				Mirilix.SDK.PushbuttonPub.log.Err(null, null, e);
			}
			finally
			{
				Mirilix.SDK.PushbuttonPub.log.End(null);
			}
		}

		[DispId(3)]
		public override void Reload()
		{
			// first clear any previous settings
			Initialize("AutoCAD.plugin");

			// read our relevant settings from registry
			m_key = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
			// sub key won't be null unless login security issue
			if (m_key != null)
			{
				MirrorRegValue(TRANS_TEXT_HLINKS, "0");
				MirrorRegValue(TRANS_DRAW_HLINKS, "0");
				MirrorRegValue(TRANS_BLOCK_HLINKS, "0");
				MirrorRegValue(TRANS_VPORT_HLINKS, "0");
				MirrorRegValue(TRANS_ATTRIBUTES, "0");
				MirrorRegValue(WHAT_TO_PLOT, "0");		// Layout(0),Layouts(1),Sheet Set(2),View(3)
				MirrorRegValue(USE_LAST_PDF_FOLDER, "0");
				MirrorRegValue(LAST_PDF_FOLDER, "");
				MirrorRegValue(INCLUDE_MODEL, "0");
				MirrorRegValue(APPEND_LAYOUT_NAME, "0");

				m_key.Close();
			}
			
			// BrewRegPath is read from the settings that Initialize just loaded, so this second
			// key is only known after the first group has been mirrored in.
			string path = GetString("BrewRegPath");
			m_key = Registry.CurrentUser.CreateSubKey(path);
			if (m_key != null)
			{
				MirrorRegValue(OPEN_IN_VIEWER, "1");
				MirrorRegValue("LineQuality", "0");
				MirrorRegValue(PROMPT_FILENAME, "1");
        MirrorRegValue(DELETE_PS, "1");
				MirrorRegValue("DefaultFileType", ".pdf");
				MirrorRegValue("ColorDepth", "4");
				m_key.Close();
			}

			// The image and line merge options come from the job options, not the registry, so
			// Update must write them back through m_oJobOpts to keep them.
			Set("ImageCompType", m_oJobOpts.ImageCompression);
			Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
			Set("ImageResDPI", m_oJobOpts.ImageResolution);
			Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
			Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
			Set("LineMergeOn", m_oJobOpts.LineMergeOn);
			Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
			Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);

			// Pushes the registry values and job options into the settings store so a later Update
			// starts from what was loaded here.
			UpdateSettings();
		}
		#endregion

		#region Global settings
		public static string GetGlobalSetting(string pKey, string pDefault)
		{
			// global settings are located under HLKM, only code that can write
			//	to these settings will also have admin access
			string val = pDefault;
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
			if (key != null)
			{
				// A missing key or value gives pDefault.
				val = (string) key.GetValue(pKey,pDefault);
				key.Close();
			}

			return val;
		}

		public static void SetGlobalSetting(string pKey, string pValue)
		{
			// global settings are located under HLKM, only code that can write
			//	to these settings will also have admin access
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
			if (key != null)
			{
				// Writing under HKLM throws without admin rights, and that is not caught here.
				key.SetValue(pKey, pValue);
				key.Close();
			}
		}
		#endregion
	}
}
