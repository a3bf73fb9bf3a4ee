using System.Runtime.InteropServices;


namespace Mirilix.SDK
{
	/// <summary>
	/// One element of collection (STL).
	/// </summary>
	[GuidAttribute("0F73B9B7-1834-43d4-8205-8963268B5324")]
	public class SupporedColorDepth
	{
		/// <summary>
		/// Unique ID, ComboBox's index
		/// </summary>
		public int					ID;
		/// <summary>
		/// Supported color depth description.
		/// </summary>
		public string				Description;

		/// <summary>
		/// Override ToSTring method so parent object's initialization work
		/// will be done with no effort.
		/// </summary>
		/// <returns>Supporeted color depth description</returns>
		public override string ToString()
		{
			return Description;
		}
	} // class SupporedColorDepth
}
