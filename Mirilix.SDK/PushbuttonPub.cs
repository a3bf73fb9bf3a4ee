/*
 * Serves as the SDK's top-level object. SetNativeApp, CreateNativeApp and CreateNoApp each load
 * the plugin for an application key and build the GUI helper, plus the batch manager outside the
 * no-app path; ReleaseNativeApp drops them again. Static helpers share one log, one registration
 * object and one message box. The message box is rebuilt by each load call with the plugin's help
 * file, so MsgBox and ShowHelp need a load call first. The version and the install folder are read
 * from the local machine registry, with a fixed fallback string.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.Win32;

namespace Mirilix.SDK
{
    [GuidAttribute("2F8BDE3B-7832-499a-BDDB-08BC9913981E")]
    public class PushbuttonPub : IPushbuttonPub
    {
        /// <summary>
        /// en-US with useUserOverride false, so user customisation of that culture is ignored when
        /// formatting numbers.
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;
        public const string DOUBLE_FORMAT = "0.0000";
        public static Mirilix.Utilities.Lager log = new Mirilix.Utilities.Lager();
        public const string APP_NAME = "Mirilix Pushbutton Plus";

        public static string GetSerialNumber(int pRegCode)
        {
            regStein.SetLog(log);
            string result = regStein.GetSerialNumber(pRegCode);
            regStein.SetLog(null);

            // An empty serial from the registration object is replaced by a fixed string passed
            // through StringDecoder.
            if (result.Length == 0)
            {
                result = StringDecoder.Decode("\u000F4(?=3).?(?>");
            }

            return result;
        }

        public static string GetVersionNumber(int pRegCode)
        {
            regStein.SetLog(log);
            string result = regStein.GetVersionNumber(pRegCode);
            regStein.SetLog(null);

            return result;
        }

        public static bool ShowRegister(int pHwnd, int pRegCode)
        {
            regStein.SetLog(log);
            bool result = regStein.ShowInProcess(pHwnd, false, pRegCode);
            regStein.SetLog(null);

            return result;
        }

        /// <summary>
        /// True when SetNativeApp received a null application object, which includes every
        /// CreateNativeApp call; CreateNoApp sets it false. ReleaseNativeApp quits the application
        /// only when it is true.
        /// </summary>
        private bool mIsDevApp = false;
        private string mAppKey = "";
        /// <summary>
        /// Static, so the most recent load call on any instance decides the help file that every
        /// MsgBox and ShowHelp uses.
        /// </summary>
        private static Mirilix.Utilities.GUI.BBMsgBox msgBox = null;
        public static DialogResult MsgBox(IntPtr Hwnd, string pErrorId)
        {
            return MsgBox(Hwnd, pErrorId, "");
        }


        public static DialogResult MsgBox(IntPtr Hwnd, string pErrorId, string pParam)
        {
            return PushbuttonPub.msgBox.MsgBox(new Mirilix.Utilities.WinWrapper(Hwnd), pErrorId, new string[] { pParam });
        }

        public static void ShowHelp(Control pParent,int pHelpId)
        {
            PushbuttonPub.msgBox.ShowHelp(pParent, pHelpId);
        }


        public DialogResult MsgBox(string pErrorId)
        {
            return MsgBox(pErrorId, "");
        }

        public DialogResult MsgBox(string pErrorId, string pParam)
        {
            // Uses the plugin's window as the owner, so a successful load must come first; a null
            // mPlugin throws here.
            return MsgBox(mPlugin.Hwnd, pErrorId, pParam);
        }

        private APlugin mPlugin = null;
        private GUITap mGUITap = null;
        private Mirilix.SDK.Batch.BatchCommandManager mBatchCommandManager = null;

        public PushbuttonPub()
        : base()
        {
        }

        [DispId(1)]
        public pbResult SetNativeApp(string pAppKey, object pNativeApp)
        {
            pbResult result = pbResult.pbSuccess;
            try
            {
                log.Begin("");

                mIsDevApp = pNativeApp == null;
                mAppKey = pAppKey;
                // The false third argument separates this path from CreateNoApp, which passes true
                // and no application object.
                mPlugin = APlugin.LoadPlugin(pAppKey, pNativeApp, false);
                if (mPlugin == null)
                {
                    result = pbResult.pbCreateNativeAppPluginFailed;
                }
                else
                {
                    mGUITap = new GUITap(mPlugin);
                    // Built only here and given this instance; CreateNoApp neither builds nor
                    // clears it.
                    mBatchCommandManager = new Mirilix.SDK.Batch.BatchCommandManager(this);
                }

                // Built even when loading failed, in which case the help file path is empty; it
                // reads Plugin, so it must follow the assignment of mPlugin.
                msgBox = new Mirilix.Utilities.GUI.BBMsgBox("mMsg.keys", Assembly.GetExecutingAssembly(), Plugin == null ? "" : Plugin.GetHelpFile(), "PB", log);
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
                result = pbResult.pbCreateNativeAppPluginFailed;
            }
            finally
            {
                // Runs on both success and failure, logging the result name before the result is
                // returned.
                log.End(result.ToString());
            }
            return result;

        }

        [DispId(2)]
        public pbResult CreateNativeApp(string pAppKey)
        {
            log.Debug("", pAppKey);
            return SetNativeApp(pAppKey, null);
        }

        [DispId(3)]
        public pbResult CreateNoApp(string pAppKey)
        {
            pbResult result = pbResult.pbSuccess;
            try
            {
                log.Begin("");

                mIsDevApp = false;
                mAppKey = pAppKey;
                mPlugin = APlugin.LoadPlugin(pAppKey, null, true);
                if (mPlugin == null)
                {
                    result = pbResult.pbCreateNativeAppPluginFailed;
                }
                else
                {
                    mGUITap = new GUITap(mPlugin);
                }

                msgBox = new Mirilix.Utilities.GUI.BBMsgBox("mMsg.keys", Assembly.GetExecutingAssembly(), Plugin == null ? "" : Plugin.GetHelpFile(), "PB", log);
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
                result = pbResult.pbCreateNativeAppPluginFailed;
            }
            finally
            {
                log.End(result.ToString());
            }
            return result;
        }

        [DispId(4)]
        public pbResult ReleaseNativeApp()
        {
            pbResult result = pbResult.pbSuccess;
            try
            {
                log.Begin("");

                // The plugin is asked to quit the application only when the load was given no
                // application object.
                if (mIsDevApp)
                {
                    if (mPlugin != null)
                    {
                        mPlugin.QuitApp();
                    }
                }

                mPlugin = null;
                mGUITap = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();

                log.Close();
            }
            catch (Exception e)
            {
                log.Err(null,null, e);
                // Any failure while releasing is reported as pbNativeAppTypeUnknown.
                result = pbResult.pbNativeAppTypeUnknown;
            }
            finally
            {
                log.End(result.ToString());
            }
            return result;

        }

        [DispId(5)]
        public APlugin Plugin
        {
            get
            {
                return mPlugin;
            }
        }

        [DispId(6)]
        public GUITap GUI
        {
            get
            {
                return mGUITap;
            }
        }

        [DispId(7)]
        public string Version
        {
            get
            {
                return GetVersion();
            }
        }

        [DispId(8)]
        public Mirilix.SDK.Batch.BatchCommandManager Batch
        {
            get
            {
                return mBatchCommandManager;
            }
        }

        public static string GetVersion()
        {
            try
            {
                // OpenSubKey returns null when the key is absent, so GetValue then throws and the
                // catch returns the fallback string; a missing value makes GetValue return null,
                // which is returned as the version.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix");
                string version = (string)key.GetValue(StringDecoder.Decode("\u000C?()354\u001B\u0019\u001B\u001E"));
                key.Close();
                return version;
            }
            catch (Exception)
            {
                return StringDecoder.Decode("\u001F\"9?*.354");
            }
        }

        public static string GetInstallFolder()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix");
                // Same lookup as in GetVersion under a different value name, with the same
                // fallback string.
                string folder = (string)key.GetValue(StringDecoder.Decode("\u00134).;66\u001C56>?("));
                key.Close();
                return folder;
            }
            catch (Exception)
            {
                return StringDecoder.Decode("\u001F\"9?*.354");
            }
        }

        internal static Mirilix.Registration.RegStein regStein = new Mirilix.Registration.RegStein();
        /// <summary>
        /// Returns mIsDevApp, which is true when the load received no application object.
        /// </summary>
        internal bool HasNoNativeApp() { return mIsDevApp; }

    }
}
