/*
 * Common base of the add-in installers: it keeps a product's registry key path and the state that
 * Init fills in, and shows each initialized product as a row in a checked list. AddTo adds the row
 * and remembers its index. Update later reads that row and calls AddMenus or DeleteMenus when the
 * box and the stored state disagree, so AddTo must run before Update. FileAppend and
 * GetCurrentUserAppDataPath are shared helpers for the derived classes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;



namespace Mirilix.PbMngr5
{
	public abstract class MirilixPlugin
	{
		protected string m_sRegKeyPath = "";
		protected string m_sProductName = "";
		protected string m_sDescription;
		protected string m_sAppFolder = "";
		protected bool m_bSelected = false;
		protected bool m_bIsInitialized = false;
		/// <summary>
		/// This product's row in the list, set by AddTo; it stays 0 until then, so Update would
		/// read the first row.
		/// </summary>
		protected int m_index = 0;

		public MirilixPlugin(string pRegKeyPath)
		{
			m_sRegKeyPath = pRegKeyPath;
			m_sDescription = "";
		}

		public abstract bool Init();
		public abstract bool AddMenus();
		public abstract bool DeleteMenus();

		public bool IsSelected
		{
			get { return m_bSelected; }
		}

		public bool IsInitialized
		{
			get { return m_bIsInitialized; }
		}

		public string ProductName
		{
			get { return m_sProductName; }
			set { m_sProductName = value; }
		}

		public string Description
		{
			get { return m_sDescription; }
		}

		/// <summary>
		/// Products that failed Init get no row, and their m_index stays 0.
		/// </summary>
		public virtual void AddTo(CheckedListBox pList)
		{
			if ((null != pList) && (m_bIsInitialized))
			{
				m_index = pList.Items.Add(m_sProductName);
				pList.SetItemChecked(m_index, m_bSelected);
			}
			return;
		}

		/// <summary>
		/// Acts only when the checkbox differs from the stored state; the state changes only when
		/// AddMenus or DeleteMenus succeeds, so a failed one is tried again by the next Update.
		/// </summary>
		public virtual bool Update(CheckedListBox pList)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.Update");
				// An index outside the list throws; the catch logs it and Update returns false.
				bool bChecked = pList.GetItemChecked(m_index);
				if (m_bSelected != bChecked)
				{
					if (!(bChecked ? AddMenus() : DeleteMenus()))
						return false;
					m_bSelected = bChecked;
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

		/// <summary>
		/// Appends the whole text of File2 to the end of File1, creating File1 if it does not
		/// exist; on any failure it logs the error and returns false.
		/// </summary>
		public bool FileAppend(string File1, string File2)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.FileAppend");
				using (StreamWriter sw = File.AppendText(File1))
				using (StreamReader sr = new StreamReader(File.OpenRead(File2)))
					sw.Write(sr.ReadToEnd());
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

		public string GetCurrentUserAppDataPath()
		{
            // The current user's roaming application data folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		}
	}
}
