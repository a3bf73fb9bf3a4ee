/*
 * Describes one media size: a media name, a local name, width, height and a display flag, stored
 * per user as strings under a registry subkey named after the media. Both constructors go through
 * InitialiseMedia, which derives FormName and FormType from the local name. CompareTo orders media
 * by form, then size, then name. Save writes the values back, including any change made through
 * Display.
 */
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Media
	/// </summary>
	public sealed class Media : System.IComparable
	{
		#region Private Data

		private string m_sLocalName;
		private string m_sMediaName;
		private string m_sFormName;
		private string m_sFormType;
		private double m_dWidth;
		private double m_dHeight;
		private bool m_bDisplay;

		#endregion

		#region Constants

		public const string REG_KEY_MEDIA = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media";

		#endregion

		#region Constructors

		public Media(string pMediaName, string pLocalName, double pWidth, double pHeight,bool pDisplay)
		{
			InitialiseMedia(pMediaName,pLocalName,pWidth,pHeight,pDisplay);
		}

		/// <summary>
		/// If the key is missing or any value fails to parse, every exception is swallowed. The
		/// fields are then left at their defaults, so FormName is null; such a media sorts first.
		/// </summary>
		public Media(string pMediaName)
		{
			try
			{
				using (RegistryKey regkey = Registry.CurrentUser.OpenSubKey( REG_KEY_MEDIA+@"\"+pMediaName ))
				if ( regkey != null )
				{
					string sLocalName = (string) regkey.GetValue("LocalName");
					// Parsing uses the current culture, as ToString does in Save.
					double dWidth     = double.Parse( (string) regkey.GetValue("Width") );
					double dHeight    = double.Parse( (string) regkey.GetValue("Height") );
					// A missing Display value defaults to "1", so the media is shown.
					bool   bDisplay   = ( (string) regkey.GetValue("Display","1") ) == "1";

					InitialiseMedia( pMediaName,sLocalName,dWidth,dHeight,bDisplay );
				
					regkey.Close();
				}
			}
			catch(System.Exception) {}
		}

		private void InitialiseMedia(string pMediaName, string pLocalName, double pWidth, double pHeight,bool pDisplay)
		{
			m_bDisplay   = pDisplay;
			m_sLocalName = pLocalName;
			m_sMediaName = pMediaName;
			m_dWidth     = pWidth;
			m_dHeight    = pHeight;
			// Reset first, so an empty local name leaves FormName null; a null one throws at
			// Length and the catch copies null.
			m_sFormName  = null;

			try
			{
				if (m_sLocalName.Length>0)
				{
					// Example: "A4 (210 x 297 mm)" has '(' at index 3, giving FormName "A4 " with
					// its trailing space. With no '(' or one at index 0, the whole name is kept,
					// not upper-cased.
					int iBrac = m_sLocalName.IndexOf('(');
					if (iBrac > 0) 
					{
						m_sFormName = m_sLocalName.Substring(0,iBrac).ToUpper();
					}
					else
					{
						m_sFormName = m_sLocalName;
					}
					
					// The same example has a space at index 2, giving FormType "A4". A name with
					// no space or only a leading one gives "".
					int iSpace = m_sLocalName.IndexOf(' ');
					if (iSpace > 0) 
					{
						m_sFormType = m_sLocalName.Substring(0,iSpace).ToUpper();
					}
					else
					{
						m_sFormType = "";
					}
				}
			}
			catch(System.Exception) 
			{
				m_sFormName = m_sLocalName;
			}
		}

		#endregion

		#region Methods

		public int CompareTo(object o)
		{
			if ( o == null ) return 1;
			if ( o.GetType() != this.GetType() ) throw new System.ArgumentException();
			
			Media you = (Media) o;

			int result = string.Compare( this.FormName, you.FormName );
			if ( result != 0 ) return result;

			// Width and height are compared as raw doubles; only media equal in all four keys
			// compare as 0.
			if ( Width < you.Width ) return -1;
			if ( Width > you.Width ) return 1;

			if ( Height < you.Height ) return -1;
			if ( Height > you.Height ) return 1;
			
			return string.Compare( this.MediaName, you.MediaName );
		}

		public void Save()
		{
			try
			{
				// CreateSubKey opens or creates the key. Failures are swallowed, so the caller
				// cannot tell whether the save happened.
				RegistryKey regkey = Registry.CurrentUser.CreateSubKey( REG_KEY_MEDIA+@"\"+m_sMediaName );
				if ( regkey != null )
				{
					regkey.SetValue("LocalName", m_sLocalName );
					regkey.SetValue("Width",     m_dWidth.ToString() );
					regkey.SetValue("Height",    m_dHeight.ToString() );
					regkey.SetValue("Display",   m_bDisplay ? "1" : "0");
					regkey.Close();
				}
			}
			catch(System.Exception) {}
		}

		#endregion 

		#region Properties

		public string LocalName { get { return m_sLocalName; } }
		public string FormName  { get { return m_sFormName; } }
		public string FormType  { get { return m_sFormType; } }
		public string MediaName { get { return m_sMediaName; } }
		public double Width     { get { return m_dWidth; } }
		public double Height    { get { return m_dHeight; } }
		public bool   Display   { get { return m_bDisplay; } set { m_bDisplay = value; } }

		#endregion 

		/// <returns>Local Name</returns>
		public override string ToString()
		{
			return m_sLocalName;
		}
	}
}
