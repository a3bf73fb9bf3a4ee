// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
using System;
using System.Collections;

namespace AutoCAD
{
	/// <summary>A collection whose Item takes a name (any case) or an index from 0.</summary>
	public abstract class AcadCollection<T> : IEnumerable where T : class
	{
		internal ArrayList m_oItems = new ArrayList();

		internal abstract string NameOf(T pItem);

		public int Count
		{
			get { return m_oItems.Count; }
		}

		public T Item(object Index)
		{
			if (!(Index is string))
				return (T)m_oItems[Convert.ToInt32(Index)];
			T lItem = Find((string)Index);
			if (lItem == null)
				throw new ArgumentException("Key not found: " + Index);
			return lItem;
		}

		public IEnumerator GetEnumerator()
		{
			return m_oItems.GetEnumerator();
		}

		internal T Find(string pName)
		{
			foreach (T lItem in m_oItems)
			{
				if (string.Compare(NameOf(lItem), pName, true) == 0)
					return lItem;
			}
			return null;
		}
	}

	public class AcadLayouts : AcadCollection<AcadLayout>
	{
		internal override string NameOf(AcadLayout pItem) { return pItem.Name; }
	}

	public class AcadViews : AcadCollection<AcadView>
	{
		internal override string NameOf(AcadView pItem) { return pItem.Name; }
	}

	public class AcadBlocks : AcadCollection<AcadBlock>
	{
		internal override string NameOf(AcadBlock pItem) { return pItem.Name; }
	}

	public class AcadHyperlinks : AcadCollection<AcadHyperlink>
	{
		internal override string NameOf(AcadHyperlink pItem) { return pItem.URL; }
	}

	public class AcadView
	{
		private string		m_sName;
		private double[]	m_dCenter;
		private double		m_dWidth;
		private double		m_dHeight;

		internal AcadView(string pName, double pX, double pY, double pWidth, double pHeight)
		{
			m_sName = pName;
			m_dCenter = new double[] { pX, pY };
			m_dWidth = pWidth;
			m_dHeight = pHeight;
		}

		public string Name
		{
			get { return m_sName; }
		}

		/// <summary>The centre, X and Y.</summary>
		public object Center
		{
			get { return m_dCenter.Clone(); }
		}

		public double Width
		{
			get { return m_dWidth; }
		}

		public double Height
		{
			get { return m_dHeight; }
		}
	}

	/// <summary>A block: a layout's (named as the layout) or one that block references insert. Enumerates its entities.</summary>
	public class AcadBlock : IEnumerable
	{
		private string		m_sName;
		internal ArrayList	m_oEntities = new ArrayList();
		internal AcadLayout	m_oLayout = null;

		internal AcadBlock(string pName)
		{
			m_sName = pName;
		}

		public string Name
		{
			get { return m_sName; }
		}

		/// <summary>The layout whose block this is; null for other blocks.</summary>
		public AcadLayout Layout
		{
			get { return m_oLayout; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_oEntities.GetEnumerator();
		}
	}

	public class AcadEntity
	{
		private string			m_sObjectName;
		internal double[]		m_dBox;
		private AcadHyperlinks	m_oHyperlinks = new AcadHyperlinks();

		internal AcadEntity(string pObjectName, double[] pBox)
		{
			m_sObjectName = pObjectName;
			m_dBox = pBox;
		}

		public string ObjectName
		{
			get { return m_sObjectName; }
		}

		public AcadHyperlinks Hyperlinks
		{
			get { return m_oHyperlinks; }
		}

		/// <summary>The lower-left and upper-right corners, X, Y and Z.</summary>
		public void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = new double[] { Math.Min(m_dBox[0], m_dBox[2]), Math.Min(m_dBox[1], m_dBox[3]), 0 };
			MaxPoint = new double[] { Math.Max(m_dBox[0], m_dBox[2]), Math.Max(m_dBox[1], m_dBox[3]), 0 };
		}
	}

	public class AcadBlockReference : AcadEntity
	{
		private string		m_sName;
		internal ArrayList	m_oAttributes = new ArrayList();
		internal ArrayList	m_oConstants = new ArrayList();

		internal AcadBlockReference(double[] pBox, string pName) : base("AcDbBlockReference", pBox)
		{
			m_sName = pName;
		}

		/// <summary>The name of the block inserted.</summary>
		public string Name
		{
			get { return m_sName; }
		}

		public bool HasAttributes
		{
			get { return m_oAttributes.Count + m_oConstants.Count > 0; }
		}

		/// <summary>The attributes, an object[] of AcadAttributeReference.</summary>
		public object GetAttributes()
		{
			return m_oAttributes.ToArray();
		}

		/// <summary>The constant attributes, an object[] of AcadAttributeReference.</summary>
		public object GetConstantAttributes()
		{
			return m_oConstants.ToArray();
		}
	}

	public class AcadAttributeReference
	{
		private string m_sTag;
		private string m_sText;

		internal AcadAttributeReference(string pTag, string pText)
		{
			m_sTag = pTag;
			m_sText = pText;
		}

		public string TagString
		{
			get { return m_sTag; }
		}

		public string TextString
		{
			get { return m_sText; }
		}
	}

	public class AcadHyperlink
	{
		private string m_sURL;

		internal AcadHyperlink(string pURL)
		{
			m_sURL = pURL;
		}

		public string URL
		{
			get { return m_sURL; }
		}
	}
}
