/*
 * Loads plugin page controls and shows them through the two dialogs, exposed to COM through the
 * DispId-marked methods. The constructor reads the subkeys of a machine registry key, orders them
 * by their Order value, and loads one page per subkey from an assembly path and class name. Each
 * page is added to the list for the tabbed dialog, and for one specific caption a second instance
 * is added for the single-page dialog. ShowAllTabs and ShowSingleTab show a dialog modally and
 * re-open it for as long as it closes with Retry, after reading a point or rectangle from the
 * active document. The plugin's OnAddPage event is passed on to each tabbed page after that page
 * reloads its settings.
 */
using System;
using Microsoft.Win32;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Web;
using Mirilix.Utilities;
using Mirilix.Registration;
using System.Runtime.CompilerServices;

namespace Mirilix.SDK
{
	[Guid("0EDC3966-AB54-480d-BDAE-B9573D7B6C67")]
	public sealed class GUITap : IGUITap
	{
		#region GUI Implementation
		/// <summary>
		/// Both dialogs are created once and reused for every showing; pages are added before and
		/// removed after each ShowDialog.
		/// </summary>
		private TabsDialog dlgTabin;
		private SingleTabDialog dlgOneTabin;
		private APlugin aPlugin;
		/// <summary>
		/// Pages for the tabbed dialog, in registry order.
		/// </summary>
		private ArrayList alclsTabins;
		/// <summary>
		/// Second instances kept apart from alclsTabins; ShowSingleTab searches only this list.
		/// </summary>
		private ArrayList alclsOneTabins;
		private ResourceManager resourceManager;  
		//----------------------------------------------------------------------
		public GUITap(APlugin pPlugin)
            : base()
		{
            try
            {
                PushbuttonPub.log.Begin("GUITap");
                // Binds the AddPage overload that takes a document and a sheet name; it runs
                // whenever the plugin raises OnAddPage.
                pPlugin.OnAddPage += new OnAddPageDelegate(this.AddPage);
                // If this fails, resourceManager stays null and the dialogs keep their default
                // captions, because their lookups run inside a catch.
                try { resourceManager = new ResourceManager("DalvoLor", Assembly.GetExecutingAssembly()); }
                catch (Exception) { }
                dlgTabin = new TabsDialog(pPlugin, resourceManager);
                dlgOneTabin = new SingleTabDialog(pPlugin, resourceManager);
                alclsTabins = new ArrayList();
                alclsOneTabins = new ArrayList();
                aPlugin = pPlugin;

                // When the key is missing, the dialogs still exist but no pages are loaded.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix.SDK.Pushbutton.Pub");
                if (rk == null)
                {
                    PushbuttonPub.log.Log(null, "Registry-Key not found for MirilixPushbuttonML");
                    return;
                }

                ArrayList SubKeyNames = new ArrayList(rk.GetSubKeyNames());
                       
                Hashtable KeyOrders = new Hashtable();
                ArrayList OrderKeys = new ArrayList();

                // items with equal order are kept apart by their position
                int xid =0;
                foreach (string SubKeyName in SubKeyNames)
                {
                    try
                    {
                        RegistryKey rSubKey = rk.OpenSubKey(SubKeyName);
                        // Example: Order 3 with xid 4 gives 3*256+4 = 772. A missing or
                        // non-numeric Order throws, which is logged, and that subkey is skipped.
                        KeyOrders.Add((Int32.Parse((String)rSubKey.GetValue("Order"))*256  + xid++), rSubKey);

                    }
                    catch (Exception Ex)
                    {
                        PushbuttonPub.log.Err(null, null, Ex);
                    }
                    
                }
                rk.Close();

                // Hashtable keys have no defined order, so they are copied and sorted ascending to
                // load pages by Order and then by read position.
                OrderKeys.AddRange(KeyOrders.Keys);
                OrderKeys.Sort();
						
                foreach (int OrderKey in OrderKeys)
                {
                    try
                    {
                        // The using block disposes each subkey after its page loads; the two
                        // values are passed as the assembly path and the class name.
                        using (RegistryKey rSubKey = (RegistryKey)KeyOrders[OrderKey])
                            AddPage((String)rSubKey.GetValue(StringDecoder.Decode("\n;.2")), (String)rSubKey.GetValue(StringDecoder.Decode("\u0014;7?")));
                    }
                    catch (Exception Ex) { PushbuttonPub.log.Err(null, null, Ex); }
                }
            }
            finally
            {
                // End pairs with the Begin above on every exit, including the early return when
                // the key is missing.
                PushbuttonPub.log.End(null);
            }
         }

		#region GUITap Members
		//----------------------------------------------------------------------
		[DispId(1)]
		public int ShowAllTabs(int Hwnd, int pRegCode)
		{
		    try
		    {
                PushbuttonPub.log.Begin("ShowAllTabs");
                DialogResult res = DialogResult.None;
                aPlugin.GetActiveDoc().Refresh();
                // initPt and the coordinates carry a point or rectangle picked after a Retry into
                // the next AddTab calls.
                bool initPt = false;
                double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                try
                {
                    // Each pass adds every page from alclsTabins and clears them after the dialog
                    // closes, so the same controls are reused on every pass.
                    do
                    {
                        if (dlgTabin != null)
                        {
                            // Add them to the Form's Tab
                            foreach (ATabin Tabin in alclsTabins)
                            {
                                dlgTabin.AddTab(Tabin, initPt, x1, y1, x2, y2);
                            }

                            dlgTabin.SetRegCode(pRegCode);
                            var win32Window = new Mirilix.Utilities.WinWrapper(new IntPtr(Hwnd));
                            // The plugin gets the host window wrapper before the dialog opens.
                            aPlugin.SetWindowHandle(win32Window);

                            res = dlgTabin.ShowDialog(win32Window);

                            // Cleared before the result is acted on, so each pass starts with an
                            // empty tab control.
                            dlgTabin.ClearTabs();

                            // Yes comes from the PDF button, through TabsDialog.btnPrint_Click.
                            if (res == DialogResult.Yes)
                                aPlugin.ConvertToPDF(Hwnd, pRegCode);
                            else if (res == DialogResult.Retry)
                            {
                                // Only the first page that asks for point selection decides
                                // whether a rectangle or a single point is read. If no page asks,
                                // initPt is still set and the coordinates keep their previous
                                // values.
                                ATabin tabPts = null;
                                foreach (ATabin tabin in alclsTabins)
                                    if (tabin.PointSelection != TabinPointSelectEnum.pbNone)
                                    {
                                        tabPts = tabin;
                                        break;
                                    }
                                initPt = true;
                                if (tabPts != null)
                                {
                                    if (tabPts.PointSelection == TabinPointSelectEnum.pbRectangle)
                                        aPlugin.GetActiveDoc().GetRectangle(out x1, out y1, out x2, out y2);
                                    else
                                        aPlugin.GetActiveDoc().GetPoint(out x1, out y1);
                                }
                            }
                        }
                    }
                    while (res == DialogResult.Retry);
                }
                catch (Exception Ex)
                {
                    PushbuttonPub.log.Err(null, null, Ex);
                    PushbuttonPub.MsgBox(new IntPtr(Hwnd), "Cannot launch Tabins !! You need to re-insert Tabins in the first instance");
                }
                // Returns the DialogResult as an int: None is 0, OK 1, Cancel 2, Yes 6. After a
                // caught exception, the last result reached is returned.
                return (int)res;
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }
		//----------------------------------------------------------------------
		private void AddPage(String pAssemblyFile, String pClassName)
		{
            try
            {
                try
                {
                    PushbuttonPub.log.Begin("AddPage");
                    PushbuttonPub.log.Log(null, "Load " + pClassName + StringDecoder.Decode("z\u001C(57z") + pAssemblyFile);
                    Assembly Assemb;
                    ATabin theATabin = null;
                    // LoadFrom takes a file path. CreateInstance returns null when the class is
                    // not found, so the Init call then throws, the error is logged and no page is
                    // added.
                    Assemb = Assembly.LoadFrom(pAssemblyFile);
                    theATabin = (ATabin)Assemb.CreateInstance(pClassName);
                    theATabin.Init(aPlugin, resourceManager);
                    // Fill makes the page follow the size of the tab page or panel that holds it.
                    theATabin.Dock = DockStyle.Fill;
                    theATabin.Visible = true;
                    alclsTabins.Add(theATabin);
                    // Each tabbed page gets the tabbed dialog's OK, Cancel and Help clicks,
                    // whichever tab is selected, and these stay subscribed for the dialog's
                    // lifetime.
                    dlgTabin.okButton.Click += new EventHandler(theATabin.OnOk);
                    dlgTabin.cancelButton.Click += new EventHandler(theATabin.OnCancel);
                    dlgTabin.helpButton.Click += new EventHandler(theATabin.OnHelp);
                    // Only a page with this exact caption gets a second instance for the
                    // single-page dialog, whose button handlers are wired on each showing by
                    // SingleTabDialog.ShowTab.
                    if (theATabin.Caption == "AutoCAD")
                    {
                        theATabin = (ATabin)Assemb.CreateInstance(pClassName);
                        theATabin.Init(aPlugin, resourceManager);
                        theATabin.Dock = DockStyle.Fill;
                        theATabin.Visible = true;
                        alclsOneTabins.Add(theATabin);
                    }

                }
                catch (Exception ex) { PushbuttonPub.log.Err(null, "Cannot load:", ex); }
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }
		//----------------------------------------------------------------------
		private void AddPage(PubDoc pPubDoc, string pSheetName)
		{
			try
			{
                PushbuttonPub.log.Begin("AddPage");
                // Each page reloads its settings before handling the new page; a failure in one
                // page is logged and the other pages still run.
                foreach (ATabin oTabin in alclsTabins)
                {
                    try
                    {
                        oTabin.LoadSettings();
                        oTabin.OnAddPage(pPubDoc, pSheetName);
                    }
                    catch (Exception ex)
                    {
                        PushbuttonPub.log.Err(null, null, ex);
                    }
                }
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
		}
		//----------------------------------------------------------------------
		[DispId(2)]
		public int ShowSingleTab(int Hwnd, string pName, int pRegCode)
		{
            try
            {
                PushbuttonPub.log.Begin("ShowSingleTab");
                aPlugin.GetActiveDoc().Refresh();
                DialogResult res = DialogResult.None;

                bool initPt = false;
                double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                try
                {
                    do
                    {
                        if (dlgTabin != null)
                        {
                            // Each single-page instance whose Caption equals pName is shown in
                            // turn. If none matches, res stays None and the method returns 0
                            // without opening a dialog.
                            foreach (ATabin oTabin in alclsOneTabins)
                            {
                                if (oTabin.Caption == pName)
                                {
                                    dlgOneTabin.ShowTab(oTabin, initPt, x1, y1, x2, y2);
                                    dlgOneTabin.SetRegCode(pRegCode);
                                    res = dlgOneTabin.ShowDialog(new Mirilix.Utilities.WinWrapper(new IntPtr(Hwnd)));
                                    // Must run after each ShowDialog to undo the handler
                                    // subscriptions that ShowTab made.
                                    dlgOneTabin.HideTab(oTabin);
                                    if (res == DialogResult.Retry)
                                    {
                                        // The coordinates read here reach the next ShowTab call
                                        // through initPt.
                                        switch (oTabin.PointSelection)
                                        {
                                            case TabinPointSelectEnum.pbRectangle:
                                                aPlugin.GetActiveDoc().GetRectangle(out x1, out y1, out x2, out y2);
                                                break;
                                            case TabinPointSelectEnum.pbPoint:
                                                aPlugin.GetActiveDoc().GetPoint(out x1, out y1);
                                                break;
                                            case TabinPointSelectEnum.pbNone:
                                                break;
                                        }
                                        initPt = true;
                                    }
                                }
                            }
                        }
                    }
                    while (res == DialogResult.Retry);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.MsgBox(new IntPtr(Hwnd), "Cannot launch Tabins !!!");
                    PushbuttonPub.log.Err(null, null, ex);
                }
                return (int)res;
            }
            finally
            {
                PushbuttonPub.log.End(StringDecoder.Decode("j"));
            }
        }


		//----------------------------------------------------------------------
        [DispId(3)]
		public void ShowLog()
        {
            try
            {
                try
                {
                    PushbuttonPub.log.Begin("ShowLog");
                    ShowLogFile();
                }
                catch (Exception ex) { PushbuttonPub.log.Err("ShowLog", null, ex); }
            }
            finally
            {
                PushbuttonPub.log.End(StringDecoder.Decode("j"));
            }
        }
        //---------------------------------------------------------------------
        [DispId(4)]
        public void ShowHelp()
        {
            try
            {
                try
                {
                    PushbuttonPub.log.Begin("ShowHelp");
                    PushbuttonPub.ShowHelp(null, 10);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("ShowHelp", null, ex);
                }
            }
            finally
            {
                PushbuttonPub.log.End(StringDecoder.Decode("j"));
            }
        }
        //------------------------------------------------------------------------
		[DispId(5)]
		public void ShowAbout(int Hwnd, int pRegCode)
		{
            try
            {
                try
                {
                    PushbuttonPub.log.Begin("ShowAbout");
                    var win32Window = new Mirilix.Utilities.WinWrapper(new IntPtr(Hwnd));
                    var dlgAbout = new AboutDialog();
                    dlgAbout.ProductCode = pRegCode;
                    dlgAbout.ShowDialog(win32Window);
                    // A form shown with ShowDialog is not disposed when it closes, so it is
                    // disposed here.
                    dlgAbout.Dispose();
                }
                catch (Exception Ex)
                {
                    PushbuttonPub.log.Err("ShowAbout", null, Ex);
                }
            }
            finally
            {
                PushbuttonPub.log.End(StringDecoder.Decode("j"));
            }
        }
		/// <summary>
		/// Static, so it can be called without an instance. Unlike ShowLog, it has no catch, so
		/// exceptions from the log reach the caller.
		/// </summary>
		public static void ShowLogFile()
		{
			try
			{
				PushbuttonPub.log.Begin("ShowLogFile");
				PushbuttonPub.log.Show("");
			}
			finally
			{
				PushbuttonPub.log.End(null);
			}
		}
		#endregion
		#endregion
	}
}
