using System;
using System.Runtime.InteropServices;
using System.Collections;
using Mirilix.Brewery;

namespace Mirilix.SDK
{
	/// <summary>
	/// Implementation is a part of the platform and must not be changed.
	/// </summary>
	[Guid("A396B1B5-A95E-432a-BDFD-F1C1B018E56D")]
	public abstract class AConversionSettings : DataHash, IConversionSettings
	{
		#region Constants
		
		protected const string DEFAULT_PROMPT_FOR_FILENAME = "1";
		protected const string DEFAULT_DELETE_PS = "1";
		protected const string DEFAULT_VIEW_IN_READER = "1";
		// If this value is changed - change Brewery.DEF_IMAGE_QUALITY as well
		protected const string DEFAULT_LINE_QUALITY = "0";  // Optimized for Speed (Exact match to Brewery)
		protected const string DEFAULT_DEF_FILE_TYPE = ".pdf";
		protected const string DEFAULT_COLOR_SETTING = "4"; // Full Color
		
		#endregion

		#region Configuration element keys

		public const string DEF_FILE_TYPE_LIST = "DefaultFileTypeList";
		public const string IMAGE_RES_DPI_LIST = "ImageResolutionList";

		public const string BREW_REG_PATH = "BrewRegPath";
		public const string LINE_QUALITY = "LineQuality";
		public const string DEF_FILE_TYPE = "DefaultFileType";
		public const string COLOR_DEPTH = "ColorDepth";
		public const string IMAGE_COMP_TYPE = "ImageCompType";
		public const string IMAGE_JPEG_QUALITY = "ImageJpegQuality";
		public const string IMAGE_RES_DPI = "ImageResDPI";
		public const string IMAGE_ALIAS_TEXT = "ImageAliasText";
		public const string IMAGE_ALIAS_GRAPHICS = "ImageAliadGraphics";
		public const string LINE_MERGE = "LineMergeOn";
		public const string LINE_MERGE_BLENDMODE = "LineMergeBlendMode";
		public const string LINE_MERGE_ALPHA = "LineMergeAlpha";

		#endregion

		protected string m_sAppName;
		/// <summary>
		/// JObOptions for current tool. All tools must share JobOpts object. The only bridge to
		/// set/get JobOpts from tool-specific interfaces.
		/// </summary>
		protected JobOpts m_oJobOpts;
		protected ArrayList m_oSupportedFileTypes;		// list of SupportedFileType
		// Supported file types and color depth

		/// <summary>
		/// Configuration control. Defines system consatants (ex file types), and
		/// calls handler to restore configuration data from last tome user ran an
		/// application.
		/// </summary>
		/// <param name="pAppName">Name of an application where settings are associated with</param>
		/// <returns></returns>
		[DispId(4)]
		public bool Initialize(string pAppName)
		{   
			m_sAppName = pAppName;

			if(m_oSupportedFileTypes == null)
			{
				m_oSupportedFileTypes = new ArrayList();
				Mirilix.Brewery.Utilities utilities = new Mirilix.Brewery.Utilities();
				AConverter converter = utilities.Converter;

				foreach(pbFileTypeEnu ftype in converter.SupportedFileTypes)
				{
					SupportedFileType item = new SupportedFileType();
					item.ID = (int)ftype;
					item.Extinsion = (string) converter.FileExtMap[ftype];
					item.Description = (string) converter.FileTypeDesc[ftype];
				
					// if filetypedescription contains "|" then description is 
					// "abc|xxx|yyy|zzz". ex: "BMP image file|<Clb>|*.ClpB;*.ClpC|All Image Files (*.bmp;*.clpb;*.tif;*.png;*.clpc)"
					int index = item.Description.IndexOf('|');
					if( index > -1 )
						item.Description = item.Description.Substring(0, index );

					item.ColorDepths = new ArrayList();
					
					// Prepare SupportedColorDepth STL for every single filetype
					for(int colordepth = (int)pbColorDepthEnu.c24BitColor; colordepth >= 0; colordepth -- )
					{
						if( converter.IsColorDepthAvail(ftype, (Mirilix.Brewery.pbColorDepthEnu) colordepth ))
						{
							SupporedColorDepth stlElement = new SupporedColorDepth();
							stlElement.ID = colordepth;
							stlElement.Description = (string) converter.ColorDepthNameMap[(Mirilix.Brewery.pbColorDepthEnu) colordepth];
							item.ColorDepths.Add(stlElement);
						}
					}

					m_oSupportedFileTypes.Add(item);
				}

				// Register configuration elements
				Set(StringDecoder.Decode("\u001E?<;/6.\u001C36?\u000E#*?\u00163)."), m_oSupportedFileTypes);
				Set(StringDecoder.Decode("\u0018(?-\u0008?=\n;.2"), Mirilix.Brewery.Utilities.BrewReg + m_sAppName);
				Set(StringDecoder.Decode("\u00137;=?\u0008?)56/.354\u00163)."), Mirilix.Brewery.Utilities.GetResolutions());
			}

			m_oJobOpts = new JobOpts();
			m_oJobOpts.FindBest(m_sAppName);
			
			return m_oJobOpts != null;
		}
    
		/// <summary>
		/// Returns copy of JobOpts object which should be used to init a specific JobOptions.
		/// This is a bridge between tool-specific interface and AConversionSettings
		/// </summary>
		/// <returns>JObOpst obj</returns>
		[DispId(5)]
		public JobOpts GetJobOptsCopy()
		{
			return m_oJobOpts.Copy();
		}

		/// <summary>
		/// Setting data from tool onto Conversion Settings
		/// </summary>
		[DispId(6)]
		public JobOpts JobOptsObj
		{
			set
			{
				m_oJobOpts = value;

				Set(StringDecoder.Decode("\u00137;=?\u001957*\u000E#*?"), m_oJobOpts.ImageCompression);
				Set(StringDecoder.Decode("\u00137;=?\u0010*?=\u000B/;63.#"), m_oJobOpts.JpegQuality);
				Set(IMAGE_RES_DPI, m_oJobOpts.ImageResolution);
				Set(StringDecoder.Decode("\u00137;=?\u001B63;)\u000E?\"."), m_oJobOpts.ImageAliasingText);
				Set(StringDecoder.Decode("\u00137;=?\u001B63;>\u001D(;*239)"), m_oJobOpts.ImageAliasingGraphics);
				Set(LINE_MERGE, m_oJobOpts.LineMergeOn);
				Set(StringDecoder.Decode("\u001634?\u0017?(=?\u00186?4>\u00175>?"), m_oJobOpts.BlendMode);
				Set(StringDecoder.Decode("\u001634?\u0017?(=?\u001B6*2;"), m_oJobOpts.BlendAlpha);
			}
		}

		/// <summary>
		/// Returns name of application where conversion settings attached.
		/// </summary>
		[DispId(7)]
		public string AppName
		{
			get
			{
				return m_sAppName;
			}
		}

		/// <summary>
		/// Saved configuration data.
		/// </summary>
 		[DispId(1)]
		public abstract int Update();

		/// <summary>
		/// Restores program to settings that it was last time it has been exited.
		/// </summary>
 		[DispId(2)]
		public abstract void Restore();

		/// <summary>
		/// Main route for setting translation from native to PB.
		/// For any developer who is creating his own native integration,
		/// this routine has to be overriden. 
		/// </summary>
		[DispId(3)]
		public abstract void Reload();
	}
}
