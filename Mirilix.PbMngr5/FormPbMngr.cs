/*
 * Builds a checklist of add-in targets, then installs or removes the add-in in each one according
 * to its tick. The constructor lays out the dialog and then scans the local machine registry for
 * AutoCAD and AutoCAD LT product keys, creating one plugin per key, followed by one Office plugin
 * and one SolidWorks plugin. Only plugins that report themselves initialized get a row and are
 * kept. OK passes the checklist to every kept plugin's Update. Main keeps the log open for the
 * whole message loop.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Utilities;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Main window: lists the CAD applications found in the registry as a checklist; OK installs
	/// the add-in into the ticked ones and removes it from the unticked ones.
	/// </summary>
	public class FormPbMngr : Form
	{
		public static Lager log = new Lager();

		private CheckedListBox checkedListBoxApps;
		private Button buttonOK;
		private Button buttonCancel;
		private ArrayList m_aPlugins = new ArrayList();

		public FormPbMngr()
		{
			InitializeComponent();
			FindPlugins();
		}

		private void InitializeComponent()
		{
			this.checkedListBoxApps = new CheckedListBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.checkedListBoxApps.Location = new System.Drawing.Point(8, 8);
			this.checkedListBoxApps.Name = "checkedListBoxApps";
			this.checkedListBoxApps.Size = new System.Drawing.Size(296, 184);
			this.checkedListBoxApps.CheckOnClick = true;
			this.buttonOK.Location = new System.Drawing.Point(144, 200);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(228, 200);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(312, 232);
			this.Controls.Add(this.checkedListBoxApps);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormPbMngr";
			this.Text = "Pushbutton PDF Manager";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// One plugin per AutoCAD or AutoCAD LT product key (R16 and LT R9 releases get their own
		/// classes), then Office and SolidWorks; only initialized ones get a row.
		/// </summary>
		private void FindPlugins()
		{
			foreach (string sKey in GetProductKeys(@"Software\Autodesk\AutoCAD", "ACAD-"))
			{
				// sKey has the form Software\Autodesk\AutoCAD\<release>\<product>, so index 3 is
				// the release subkey; a release named "R16.2" selects AutoCAD16Plugin.
				if (sKey.Split('\\')[3].ToUpper().StartsWith("R16"))
					Add(new AutoCAD16Plugin(sKey));
				else
					Add(new AutoCADPlugin(sKey));
			}
			foreach (string sKey in GetProductKeys(@"Software\Autodesk\AutoCAD LT", "ACLT-"))
			{
				if (sKey.Split('\\')[3].ToUpper().StartsWith("R9"))
					Add(new AutoCAD16LtPlugin(sKey));
				else
					Add(new AutoCADLtPlugin(sKey));
			}
			Add(new OfficePlugin(@"Software\Microsoft\Office"));
			Add(new SolidWorksPlugin(@"Software\SolidWorks"));
		}

		private static ArrayList GetProductKeys(string pAppKey, string pPrefix)
		{
			ArrayList aKeys = new ArrayList();
			// A missing application key leaves the list empty, so no rows are added for that
			// product.
			RegistryKey rkApp = Registry.LocalMachine.OpenSubKey(pAppKey);
			if (null != rkApp)
			{
				foreach (string sRelease in rkApp.GetSubKeyNames())
				{
					RegistryKey rkRelease = rkApp.OpenSubKey(sRelease);
					foreach (string sProduct in rkRelease.GetSubKeyNames())
						if (sProduct.ToUpper().StartsWith(pPrefix))
							aKeys.Add(pAppKey + @"\" + sRelease + @"\" + sProduct);
					rkRelease.Close();
				}
				rkApp.Close();
			}
			return aKeys;
		}

		private void Add(MirilixPlugin pPlugin)
		{
			// Skipping uninitialized plugins means m_aPlugins holds exactly the plugins that added
			// a row to the checklist.
			if (pPlugin.IsInitialized)
			{
				pPlugin.AddTo(checkedListBoxApps);
				m_aPlugins.Add(pPlugin);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			foreach (MirilixPlugin oPlugin in m_aPlugins)
				oPlugin.Update(checkedListBoxApps);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		[STAThread]
		static void Main()
		{
			// The log is opened before the form is constructed, so the registry scan in the
			// constructor already runs with logging active.
			log.Open(Path.Combine(Path.GetTempPath(), "PbMngr5.log"), "PbMngr5", "");
			Application.Run(new FormPbMngr());
			log.Close();
		}
	}
}
