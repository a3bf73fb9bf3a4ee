using System;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
	/// <summary>
	/// Encapsulates infromation about page layout
	/// </summary>
	[Guid("C8925027-90EF-4284-B7E0-C2A1AAF310D3")]
	public abstract class APageSetup : DataHash, IPageSetup
    {
        /// <summary>
        /// type of pagesetup, which can be NativeSheet(autocad) or global(shown in ui)
        /// </summary>
        protected pbPageSetupTypeEnu m_epbPageSetupType;

		/// <summary>
		/// Indicator of whether or not this object was initialized.
		/// It is false by default.
		/// </summary>
		protected bool m_bIsInitialed;

		/// <summary>
		/// Constructor
		/// </summary>
		public APageSetup()
		{
			m_bIsInitialed = false;
            m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
        }

		/// <summary>
		/// Native C#/C++ interface bridge for initializing this object.
		/// </summary>
		/// <param name="pNativeDoc">Current native working object. 
		/// This object might be used for data acquisition from native plugin.</param>
		/// <returns>True if initialized</returns>
		[DispId(1)]
		public abstract bool Initialize(ANativeDoc pNativeDoc);
		
		/// <summary>
		/// Native C#/C++ interface bridge for initializing this object.
		/// </summary>
		/// <param name="pNativeDoc">Current native working object.</param>
		/// <param name="pPageSetupType">pbNativePageSetup-By first sheet or object,
		/// pbGlobalPageSetup-Global page setup shown in UI</param>
		/// <returns>True if initialized</returns>
		[DispId(2)]
		public abstract bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType);

		/// <summary>
		/// Native bridge for UpdateRoutine
		/// </summary>
		/// <param name="pNativeDoc">Current native working object. 
		/// This object might be used for data acquisition from native plugin.</param>
		/// <returns>True if updated</returns>
		[DispId(3)]
		public abstract bool Update(ANativeDoc pNativeDoc);

		/// <summary>
		/// Recall object to a state it was initialized.
		/// Undo every action performed on given object.
		/// </summary>
		[DispId(4)]
		public abstract void Restore();

		/// <summary>
		/// A good developer promises to override this routine and consider
		/// if this setting passed in sets page properly.  And if it does then 
		/// force this settings into a native document. This routine is supposed
		/// to be called by the platform core taking into account different paper
		/// settings issues, such as "match page by size", "match orientation"
		/// </summary>
		/// <param name="pMedia">Paper size definition</param>
		[DispId(5)]
		public abstract void SetMedia(Media pMedia);

	    /// <summary>
	    /// pbNativePageSetup-By first sheet or object,
	    /// pbGlobalPageSetup-Global page setup shown in UI
	    /// </summary>
		[DispId(6)]
		public pbPageSetupTypeEnu PageSetupType
		{ 
			get
			{
				return m_epbPageSetupType;
			}
			set
			{
				m_epbPageSetupType = value;
			}
		}

		[DispId(7)]
		public bool IsInitiallized
		{ 
			get
			{
				return m_bIsInitialed;
			}
		}
    }
}
