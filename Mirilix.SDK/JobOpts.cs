using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
	/// <summary>
	/// Summary description for JobOpts.
	/// </summary>
	[Guid("32A12AF9-F4FA-444f-8FC3-2F6FFB136BEF")]
	public class JobOpts : IJobOpts
	{
		private Mirilix.Brewery.JobOptions _EXT;
		public JobOpts()
		{
			this._EXT = null;
		}
		/// <summary>
		/// SDK Object. Do not call
		/// </summary>
		internal Mirilix.Brewery.JobOptions GetBrewOptions(){return _EXT;}
		internal void SetBrewOptions(Mirilix.Brewery.JobOptions value){_EXT = value;}

		/// <summary>
		/// Loads the JobOptions from an XML settings node.
		/// </summary>
		/// <param name="Node">XMLNode containing all of the setting information</param>
		/// <remarks>
		/// Values not specified in the settings file will be left unchanged
		/// </remarks>
		internal bool ReadSettings(XmlNode Node)
		{
			XmlNode value = Node.SelectSingleNode(StringDecoder.Decode("\u00137;=?\u001957*u.?\".rs"));
			if (value!=null)
			{
				_EXT.ImageCompression = (Mirilix.Brewery.pbCompressionEnu)int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\u0010*?=\u000B/;63.#u.?\".rs"));
			if (value!=null)
			{
				_EXT.JpegQuality = int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode(""));
			if (value!=null)
			{
				_EXT.ImageResolution = int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\u001B63;)\u001D(;*239)u.?\".rs"));
			if (value!=null)
			{
				_EXT.ImageAliasingGraphics = int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\u001B63;)\u000E?\".u.?\".rs"));
			if (value!=null)
			{
				_EXT.ImageAliasingText = int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\u001634?\u0017?(=?\u00154u.?\".rs"));
			if (value!=null)
			{
				_EXT.LineMergeOn=bool.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode(""));
			if (value!=null)
			{
				_EXT.BlendAlpha=double.Parse(value.Value, PushbuttonPub.NFI);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode(""));
			if (value!=null)
			{
				_EXT.BlendMode=(Brewery.PDFMark.ApBlendModeEnum)int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\u0015(3?4.u.?\".rs"));
			if (value!=null)
			{
				_EXT.Orient = (Mirilix.Brewery.pbPsOrientationEnu)int.Parse(value.Value);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\u0012?3=2.u.?\".rs"));
			if (value!=null)
			{
				_EXT.Height = double.Parse(value.Value, PushbuttonPub.NFI);
			}

			value = Node.SelectSingleNode(StringDecoder.Decode("\r3>.2u.?\".rs"));
			if (value!=null)
			{
				_EXT.Width = double.Parse(value.Value, PushbuttonPub.NFI);
			}

			return true;
		}

		/// <summary>
		/// Creates a string for the xml based settings file using all settings in JobOpts
		/// </summary>
		/// <param name="Writer">Writer that receives the settings</param>
		/// <remarks>
		/// This method is used to take a JobOpts object and save it to a settings file
		/// </remarks>	
		internal bool WriteSettings(XmlTextWriter Writer)
		{
			Writer.WriteStartElement(StringDecoder.Decode("\u001058\u0015*.354)"));

			Writer.WriteElementString(StringDecoder.Decode("\u00137;=?\u001957*"), ((int)_EXT.ImageCompression).ToString()); 
			Writer.WriteElementString(StringDecoder.Decode("\u0010*?=\u000B/;63.#"), _EXT.JpegQuality.ToString()); 
			Writer.WriteElementString(StringDecoder.Decode("\u00137;=?\u0008?)56/.354"), _EXT.ImageResolution.ToString());
			Writer.WriteElementString(StringDecoder.Decode("\u001B63;)\u001D(;*239)"), _EXT.ImageAliasingGraphics.ToString());
			Writer.WriteElementString(StringDecoder.Decode("\u001B63;)\u000E?\"."), _EXT.ImageAliasingText.ToString());
			Writer.WriteElementString(StringDecoder.Decode(""), _EXT.LineMergeOn.ToString());
			Writer.WriteElementString(StringDecoder.Decode("\u00186?4>\u001B6*2;"), _EXT.BlendAlpha.ToString(PushbuttonPub.NFI));
			Writer.WriteElementString(StringDecoder.Decode("\u00186?4>\u00175>?"), ((int)_EXT.BlendMode).ToString());
			Writer.WriteElementString(StringDecoder.Decode("\u0015(3?4."), ((int)_EXT.Orient).ToString());  
			Writer.WriteElementString(StringDecoder.Decode("\u0012?3=2."), _EXT.Height.ToString(PushbuttonPub.NFI));
			Writer.WriteElementString(StringDecoder.Decode("\r3>.2"), _EXT.Width.ToString(PushbuttonPub.NFI));

			Writer.WriteEndElement();
			return true;
		}

		/// <summary>
		/// Configures the JobOptions from the settings file specified in pFullPathFileName
		/// </summary>
		/// <param name="pFullPathFileName">Full path and filename to settings file</param>
		/// <returns>True of JobOptions to be used. False if no settings file found.</returns>
		/// <remarks>
		/// Used to configure all the PostScript to PDF conversion settings from a specific file.
		/// </remarks>
		[DispId(1)]
		public bool Load (string pFullPathFileName)
		{
			_EXT = Mirilix.Brewery.JobOptions.Load(pFullPathFileName);
			return _EXT != null; // true if JobOpts were loaded.
		}

		/// <summary>
		/// Configures the JobOptions from the settings AppData file specified in pJobOptions
		/// </summary>
		/// <param name="pNativeAppName">Name of the locating XML file. CSettings.xml for Pushbutton PDF</param>
		/// <param name="pJobOptions">The name of a settings file (e.g. "Draft Quality").</param>
		/// <returns>True of JobOptions to be used. False if no settings file found.</returns>
		/// <remarks>
		/// Used to configure all the PostScript to PDF conversion settings from settings files saved on
		/// the disk.
		/// </remarks>
		[DispId(2)]
		public bool Load (string pNativeAppName, string pJobOptions)
		{
			_EXT = Mirilix.Brewery.JobOptions.Load(pNativeAppName, pJobOptions);
			return _EXT != null; // true if JobOpts were loaded.
		}

		/// <summary>
		/// Searches the settings files on the hard disk for the closest match of the printer name
		/// and configures the conversion process with the settings.		
		/// </summary>
		/// <param name="pAppName">The name of a printer for which the routine will
		/// match with a settings file stored on disk.</param>
		/// <returns>True if match was found else False.</returns>
		/// <remarks>
		/// Used to configure all the PostScript to PDF conversion settings for a printer.
		/// This is typically used in the WritePort callback method to configure all the settings
		/// for Push Button PDF to emulate the particular printer driver
		/// </remarks>
		[DispId(3)]
		public bool FindBest (string pAppName)
		{
			_EXT = Mirilix.Brewery.JobOptions.FindBest(pAppName, pAppName);
			return _EXT != null; // true if JobOpts were loaded.
		}


		/// <summary>
		/// Height of paper in points.
		/// </summary>
		/// <remarks>
		/// 72 Points = 1 Inch
		/// </remarks>
		[DispId(4)]
		public double Height
		{
			get { return _EXT.Height; }
			set { _EXT.Height = value; }
		}

		/// <summary>
		/// Width of paper in points.
		/// </summary>
		/// <remarks>
		/// 72 Points = 1 Inch
		/// </remarks>
		[DispId(5)]
		public double Width
		{
		get { return _EXT.Width; }
		set { _EXT.Width = value; }
		}

		/// <summary>
		/// Orientation of the paper, portrait or landscape
		/// </summary>
		/// <remarks>
		/// Ps_Orientation_Enu = 0 then use Height , Width
		/// Ps_Orientation_Enu = 1 then exchange height and width
		/// When DSC is used Height and Width are overwritten
		/// </remarks>
		[DispId(6)]
		public int Orient
		{
			get { return (int)_EXT.Orient; }
			set { _EXT.Orient = (Mirilix.Brewery.pbPsOrientationEnu)value; }
		}

		/// <summary>
		/// Image compression level
		/// </summary>
		/// <remarks>
		/// Sets the compression level of images in the generated PDF file
		/// <t>0 - pbCompHighFlate Deflate compression identical to zip.
		/// <t>1 - pbCompHighJpeg Jpeg compression
		/// <t>2 - pbCompHighRLE Run length encoding. Less Compression
		/// <t>3 - pbCompNormFlate Deflate compression with medium compression level
		/// <t>4 - pbCompNormJpeg Jpeg compression with medium compression level
		/// <t>5 - pbCompNormRLE Run length encoding with low compression
		/// <t>7 - pbCompHigh CCITT6 compression based on the PDF spec. Bitmap only
		/// <t>8 - pbCompHighJpeg12 JPEG 12 bit compression (pending spec)
		/// <t>9 - pbCompNormJpeg12 JPEG 12 bit compression with medium compression level (pending spec)
		///</remarks>
		[DispId(7)]
		public int ImageCompression
		{
			get { return (int)_EXT.ImageCompression; }
			set { _EXT.ImageCompression=(Mirilix.Brewery.pbCompressionEnu)value; }
		}

		/// <summary>
		/// Image Resolution in Dots per inch
		/// </summary>
		/// <remarks>
		/// Use to set target resolution in dots per inch.
		/// Recommended resolution is 600 dpi or higer
		/// </remarks>
		[DispId(8)]
		public int ImageResolution
		{
			get { return _EXT.ImageResolution; }
			set { _EXT.ImageResolution=value; }
		}

		/// <summary>
		/// Image Jpeg Quality Level
		/// </summary>
		/// <remarks>
		/// Use to set Jpeg Compression target quality level.
		/// 0 - 100 Bad to Best
		/// </remarks>
		[DispId(9)]
		public int JpegQuality
		{
			get { return _EXT.JpegQuality; }
			set { _EXT.JpegQuality=value; }
		}

		/// <summary>
		/// Text Anti Aliasing
		/// </summary>
		/// <remarks>
		/// Use to set Text Anti Aliasing
		/// <t> 1 - None
		/// <t> 2 - 2 x 2
		/// <t> 4 - 4 x 4
		/// <t> 8 - 8 x 4
		/// </remarks>
		[DispId(10)]
		public int ImageAliasingText
		{
			get { return _EXT.ImageAliasingText; }
			set { _EXT.ImageAliasingText=value; }
		}

		/// <summary>
		/// Graphics Anti alaising
		/// </summary>
		/// <remarks>
		/// Use to set Graphics Anti Aliasing
		/// <t> 1 - None
		/// <t> 2 - 2 x 2
		/// <t> 4 - 4 x 4
		/// <t> 8 - 8 x 4
		/// </remarks>
		[DispId(11)]
		public int ImageAliasingGraphics
		{
			get { return _EXT.ImageAliasingGraphics; }
			set { _EXT.ImageAliasingGraphics=value; }
		}

		/// <summary>
		/// Line merge on
		/// </summary>
		/// <remarks>
		/// Use to merge duplicate lines
		/// bool True to merge false to no merge
		/// </remarks>
		[DispId(12)]
		public bool LineMergeOn
		{
			get { return _EXT.LineMergeOn; }
			set { _EXT.LineMergeOn=value; }
		}

		/// <summary>
		/// Stores the PDF blend mode to be used by a mark
		/// </summary>
		/// <remarks>
		/// This property corresponds to one PDF blend mode, listed below. See the PDF Reference for
		/// details on what this blend mode does. Default value is pbApBlendModeNormal.
		/// pbApBlendModeNormal = 0x0000,
		/// pbApBlendModeMultiply=0X0001, 
		/// pbApBlendModeScreen=0X0002, 
		/// pbApBlendModeOverlay=0X0003, 
		/// pbApBlendModeDarken=0X0004, 
		/// pbApBlendModeLighten=0X0005, 
		/// pbApBlendModeColorDodge=0X0006, 
		/// pbApBlendModeColorBurn=0X0007, 
		/// pbApBlendModeHardLight=0X0008, 
		/// pbApBlendModeSoftLight=0X0009, 
		/// pbApBlendModeDifference=0X000A, 
		/// pbApBlendModeExclusion=0X000B, 
		/// pbApBlendModeCompatible=0X000C, 
		/// </remarks>
		[DispId(13)]
		public int BlendMode
		{
			get { return (int)_EXT.BlendMode; }
			set { _EXT.BlendMode = (Mirilix.Brewery.PDFMark.ApBlendModeEnum)value; }
		}

		/// <summary>
		/// Property for the alpha value for the Annotation
		/// </summary>
		/// <remarks>
		/// Stores the current alpha value for this Annotation. This will be returned by the MK call
		/// and is used to set the document transparency for the Annotation. Value ranges from 0.0
		/// to 1.0.
		/// </remarks>
		[DispId(14)]
		public double BlendAlpha
		{
			get { return _EXT.BlendAlpha; }
			set { _EXT.BlendAlpha = value; }
		}

		/// <summary>
		/// Sets the current blend mode and alpha constant
		/// </summary>
		/// <param name="pBlendMode">PDF blend mode to be written to the ShowPS file</param>
		/// <param name="pAlpha">Value to be sent back during the AddMarks callback</param>
		/// <remarks>
		/// To set this from within the AddMarks callback use PSDoc.GetPsFile(pPage).JobOptions. BlendMode 
		/// and JobOptions.BlendAlpha
		///<t>pBlendMode = 
		///<t>"Normal"
		///<t>"Multiply"
		///<t>"Screen"
		///<t>"Overlay"
		///<t>"Darken"
		///<t>"Lighten"
		///<t>"ColorDodge"
		///<t>"ColorBurn"
		///<t>"HardLight"
		///<t>"SoftLight"
		///<t>"Difference"
		///<t>"Exclusion"
		///<t>"Compatible"
		///<t>pAlpha = 0.0 to 1.0
		///</remarks>
		[DispId(15)]
		public void SetPageTransparentcy(string pBlendMode, double pAlpha)
		{
			_EXT.SetPageTransparentcy(pBlendMode, pAlpha);
		}

		/// <summary>
		/// Reload the current back page options from local disk
		/// </summary>
		[DispId(16)]
		public void Reload()
		{
			_EXT.Reload();
		}
		/// <summary>
		/// Save the current members to the local disk
		/// </summary>
		/// <returns>True if successful</returns>
		[DispId(17)]
		public bool Save()
		{
			return this._EXT.Save();
		}
		[DispId(18)]
		public override string ToString()
		{
			return this._EXT.ToString();
		}
        [DispId(19)]
        public JobOpts Copy ()
        {
            JobOpts newjobOpts = new JobOpts();
            newjobOpts._EXT = _EXT.Copy();
            return newjobOpts;
        }
	}
}
