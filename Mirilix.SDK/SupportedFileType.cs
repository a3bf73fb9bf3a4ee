using System.Collections;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
		/// <summary>
		/// One element of collection (STL).
		/// </summary>
	[GuidAttribute("61706300-2A6E-4768-8BAA-68142C8B0D0F")]
		public class SupportedFileType
		{
			/// <summary>
			/// Id is a reference for ConversionSettings
			/// </summary>
			public int 						ID;
			/// <summary>
			/// Supported file type extention.  Ex: .pdf or clpb
			/// </summary>
			public string					Extinsion;
			/// <summary>
			/// Supported file type description.  Ex: "Portable Document Format|.Pdf|Adobe PDF|..."
			/// </summary>
			public string					Description;
			/// <summary>
			/// Supported distribute color depth for current file type. (Sorted)
			/// </summary>
			public ArrayList 		ColorDepths;

			/// <summary>
			/// Override ToString.  When parent object want to display
			/// SupportedFileType properly,  one more override job has to implemented
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return Description;
			}
		} // class SupportedFileType
}
