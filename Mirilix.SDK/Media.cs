/*
 * Holds one paper size of a plot device: its canonical media name, display name, width, height and
 * a display flag, and derives a form name, form type and units from the display name. It is built
 * either from values or from the per-user registry key under REG_KEY_MEDIA named after the media.
 * Save writes the same four values back there, so a saved media reads back through the string
 * constructor. Instances sort by form name, then width, height and media name; both registry paths
 * swallow every exception.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.SDK
{
	/// <summary>
	/// Media object is used for easy access and sorting of the Media' information
	/// </summary>
	[Guid("D3DAA80C-5DD2-4815-865E-678CF1319980")]
	public sealed class Media :IComparable
	{
		public const string REG_KEY_MEDIA = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media";
		private string _LocalName;
		private string _MediaName;
		private string _FormName;
		private string _FormType;
		private double _Width;
		private double _Height;
		private bool _Display;
		private MediaUnits _Units;
		public Media(string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay)
		{
			init(pMediaName, pLocalName, pWidth, pHeight, pDisplay);
		} 
		/// <summary>
		/// When the key is missing or any read or parse fails, init is never reached and every
		/// field keeps its default, so LocalName and FormName stay null.
		/// </summary>
		public Media(string pMediaName)
		{
			// From Registry
			try 
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY_MEDIA + @"\"+pMediaName))
				if (key != null)
				{
					string wName = (string)key.GetValue(StringDecoder.Decode("\u001659;6\u0014;7?"));
					// Width and height are kept as text in PushbuttonPub.NFI, the same form Save
					// writes them in.
					double wW = double.Parse((string)key.GetValue(StringDecoder.Decode("\r3>.2")), PushbuttonPub.NFI) ;
					double wH = double.Parse((string)key.GetValue(StringDecoder.Decode("\u0012?3=2.")), PushbuttonPub.NFI);
					
					// A missing value gets the same default text it is compared with, so an absent
					// display flag reads as true.
					bool wDisplay = ((string)key.GetValue(StringDecoder.Decode("\u001E3)*6;#"), StringDecoder.Decode("k")) == StringDecoder.Decode("k"));
					init(pMediaName,wName, wW, wH, wDisplay);
					key.Close();
				}
			}
			catch(Exception)
			{
			}
		}
		private void init(string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay)
		{
			this._Display = pDisplay;
			this._LocalName = pLocalName;
			this._MediaName = pMediaName;
			this._Width = pWidth; 
			this._Height = pHeight;
			this._FormName = null; 
			this._Units = MediaUnits.Unknown;
			try
			{
				// Example: "ISO A4 (210 x 297)" gives FormName "ISO A4 " (text before the first
				// '(', upper-cased, trailing blank kept) and FormType "ISO"; without a '('
				// FormName is the local name unchanged and not upper-cased.
				if (this._LocalName.Length>0)
				{
					int wIdx = _LocalName.IndexOf('(');
					if (wIdx>0)
					{
						_FormName = this._LocalName.Substring(0,wIdx).ToUpper();
					}
					else
					{
						this._FormName = this._LocalName;
					}
					wIdx = _LocalName.IndexOf(' ');
					if (wIdx>0)
					{
						this._FormType = this._LocalName.Substring(0,wIdx).ToUpper();
					}
					else 
					{
						this._FormType = "";
					}
				}
				// The first match wins, so a name holding both texts counts as Inches; a name
				// holding neither leaves Units at Unknown.
				if (this._LocalName.IndexOf(StringDecoder.Decode("\u0013492?)"),0)>-1)
				{
					this._Units = MediaUnits.Inches;
				}
				else if (this._LocalName.IndexOf(StringDecoder.Decode("\u0017\u0017"),0)>-1)
				{
					this._Units = MediaUnits.Millimeters;
				} 
                
			}
			catch (Exception)
			{
				// A null local name throws on Length and lands here, leaving FormName null and
				// FormType unset.
				this._FormName = this._LocalName;
			}
		}

		#region IComparable Members

		/// <summary>
		/// Null sorts before any media; any other type throws ArgumentException. Ties on form name
		/// fall to width, then height, then media name, all ascending.
		/// </summary>
		public int CompareTo(object o)
		{
			if (o == null) 
			{
				return 1;
			}
			if(o.GetType() != this.GetType())
			{
				throw new ArgumentException();
			}
			Media m = (Media)o;
			int compare = string.Compare(this.FormName, m.FormName);
			if(compare != 0)
			{
				return compare;
			}
			if(this.Width < m.Width)
			{
				return -1;
			}
			if(this.Width > m.Width)
			{
				return 1;
			}
			if(this.Height < m.Height)
			{
				return -1;
			}
			if(this.Height > m.Height)
			{
				return 1;
			}
			return string.Compare(this.MediaName, m.MediaName);
		}

		#endregion

		/// <summary>
		/// Creates the key when it is missing; the display flag is written as one of the two texts
		/// the constructor compares against, so Display round-trips.
		/// </summary>
		public void Save()
		{
			// Save To Registry
			try 
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_KEY_MEDIA + @"\"+this._MediaName);
				if (key!=null)
				{
					key.SetValue(StringDecoder.Decode("\u001659;6\u0014;7?"), this._LocalName);
					key.SetValue(StringDecoder.Decode("\r3>.2"),this._Width.ToString(PushbuttonPub.NFI));
					key.SetValue(StringDecoder.Decode("\u0012?3=2."),this._Height.ToString(PushbuttonPub.NFI));
					key.SetValue(StringDecoder.Decode("\u001E3)*6;#"),(this._Display?StringDecoder.Decode("k"):StringDecoder.Decode("j")));
					key.Close();
				}
			}
			catch(Exception)
			{
			}
		}
		public string LocalName
		{
			get { return this._LocalName; }
		}
		public string FormName
		{
			get { return this._FormName;}
		}
		public string FormType
		{
			get { return this._FormType;}
		}
		public string MediaName
		{
			get {return this._MediaName;}
		}
		public double Width

		{
			get {return this._Width;}
		}
		public double Height
		{
			get {return this._Height;}
		}
		public bool Display
		{
			get {return this._Display;}
			// Display is the only settable property; a change reaches the registry only through
			// Save.
			set {this._Display = value;}
		}
		public Mirilix.SDK.MediaUnits Units
		{
			get { return this._Units;}
		}
		public override string ToString()
		{
			return this._LocalName;
		}
	}

}
