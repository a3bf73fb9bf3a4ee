using System;
using System.Resources;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// One tab of the settings dialog (GUITap): a tab assembly registered for GUITap derives from
	/// it. GUITap calls Init once, hooks OnOk/OnCancel/OnHelp to the dialog's buttons and OnLoad to
	/// its Load event. A tab that needs a window picked in the drawing calls GetRectangle: the
	/// dialog ends with Retry, the host asks for the window, and the dialog comes back with the
	/// tab's OnGetRectangle called after LoadSettings.
	/// </summary>
	public class ATabin : UserControl
	{
		protected APlugin m_oPlugin;
		protected ResourceManager m_ResourceManager;
		protected Units m_oUnits;

		private string m_sCaption = "";
		private int m_iHelpContextID = 0;
		private TabinPointSelectEnum m_ePointSelection = TabinPointSelectEnum.pbNone;
		private bool m_bPointsPicked = false;
		private double m_dX1, m_dY1, m_dX2, m_dY2;

		public ATabin()
		{
			m_oUnits = new Units();
			m_oUnits.OnUnitsChanged += new OnUnitsChangedDelegate(OnUnitsChanged);
		}

		public void Init(APlugin pPlugin, ResourceManager pResourceManager)
		{
			m_oPlugin = pPlugin;
			m_ResourceManager = pResourceManager;
			LoadResourceStrings();
		}

		/// <summary>
		/// The tab's title in the dialog.
		/// </summary>
		public string Caption
		{
			get { return m_sCaption; }
			set { m_sCaption = value; }
		}

		/// <summary>
		/// The tab's help topic number; the dialog makes its help keyword from it.
		/// </summary>
		public int HelpContextID
		{
			get { return m_iHelpContextID; }
			set { m_iHelpContextID = value; }
		}

		/// <summary>
		/// What the tab asked the host to pick in the drawing; pbNone when nothing.
		/// </summary>
		public TabinPointSelectEnum PointSelection
		{
			get { return m_ePointSelection; }
		}

		public virtual void OnOk(object sender, EventArgs e)
		{
		}

		public virtual void OnCancel(object sender, EventArgs e)
		{
		}

		public virtual void OnHelp(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The dialog's Load: the tab fills its controls, then gets the points the host picked.
		/// </summary>
		public virtual void OnLoad(object sender, EventArgs e)
		{
			LoadSettings();
			if(m_bPointsPicked)
			{
				m_bPointsPicked = false;
				m_ePointSelection = TabinPointSelectEnum.pbNone;
				OnGetRectangle(m_dX1, m_dY1, m_dX2, m_dY2);
			}
		}

		/// <summary>
		/// Called before the dialog shows: pInitPt tells that the host has just picked the points
		/// (x2, y2 are 0 for a single point) for the tab whose PointSelection asked for them.
		/// </summary>
		public void OnLoadOperations(bool pInitPt, double x1, double y1, double x2, double y2)
		{
			if(!pInitPt)
				m_ePointSelection = TabinPointSelectEnum.pbNone;
			m_bPointsPicked = pInitPt && m_ePointSelection != TabinPointSelectEnum.pbNone;
			m_dX1 = x1;
			m_dY1 = y1;
			m_dX2 = x2;
			m_dY2 = y2;
		}

		public virtual void LoadSettings()
		{
		}

		public virtual void LoadResourceStrings()
		{
		}

		/// <summary>
		/// A page was added to a PubDoc while publishing.
		/// </summary>
		public virtual void OnAddPage(PubDoc pPubDoc, string pSheetName)
		{
		}

		public virtual void OnGetRectangle(double x1, double y1, double x2, double y2)
		{
		}

		/// <summary>
		/// m_oUnits is about to change to pNewUnit.
		/// </summary>
		public virtual void OnUnitsChanged(Units.BbUnits pNewUnit)
		{
		}

		/// <summary>
		/// Asks the host for a window in the drawing: ends the dialog with Retry.
		/// </summary>
		public void GetRectangle()
		{
			m_ePointSelection = TabinPointSelectEnum.pbRectangle;
			Form form = FindForm();
			if(form != null)
				form.DialogResult = DialogResult.Retry;
		}
	}
}
