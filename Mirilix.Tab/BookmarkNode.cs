/*
 * Represents one PDF outline entry as a tree node and turns it into a pdfmark /OUT line for
 * PostScript output. The property setters for Title, TextColor and Style also update the node's
 * visible text, fore color and font, so the tree shows what will be exported. GetBookMarkPS reads
 * these properties and picks a link form by Type. It writes /Count from the node's direct
 * children, so the entry's position in the tree affects its output.
 */
using System;
using Mirilix;
using Mirilix.SDK;
using System.Windows.Forms;
using System.Drawing;
namespace Mirilix.Tab
{
	public class BookmarkNode : TreeNode
	{
		private string m_Title;
		private string m_Name;
		private BookmarkType m_Type;
		private int m_Page;
		private double m_X1;
		private double m_X2;
		private double m_Y1;
		private double m_Y2;
		private string m_Layout;
		private string m_File;
		private string m_URL;
		private int m_Color;
		private int m_Style;
		private string m_ParentPath;
		private string m_HashKey;
		/// <summary>
		/// Fields are written directly, not through the setters, so NodeFont and ForeColor keep
		/// their TreeNode defaults until Style or TextColor is assigned. BookmarkName and HashKey
		/// stay null.
		/// </summary>
		public BookmarkNode(string Title, BookmarkType Type, int Page) : base(Title)
		{
			m_Title = Title;
			m_Type = Type;
			m_Page = Page;
			m_X1 = m_X2 = m_Y1 = m_Y2 = 0;
			m_Layout = "";
			m_File = "";
			m_URL = "";
			m_Color = Color.Black.ToArgb();
			m_Style = 0;
			m_ParentPath = "";
		}
		public BookmarkNode() : base()
		{
			m_Title = "";
			m_Type = BookmarkType.JumpToPage;
			m_Page = 1;
			m_X1 = m_X2 = m_Y1 = m_Y2 = 0;
			m_Layout = "";
			m_File = "";
			m_URL = "";
			m_Color = Color.Black.ToArgb();
			m_Style = 0;
			m_ParentPath = "";
		}
		/// <summary>
		/// base.Clone returns an instance of this subclass, so the cast holds, and it already
		/// carries the child nodes. Copying Title, TextColor and Style through their setters
		/// rebuilds the clone's text, color and font.
		/// </summary>
		public override object Clone()
		{
			BookmarkNode NewNode = (BookmarkNode)base.Clone();
			NewNode.Title = Title;
			NewNode.BookmarkName = BookmarkName;
			NewNode.Text = Text;
			NewNode.Type = Type;
			NewNode.Page = Page;
			NewNode.X1 = X1;
			NewNode.X2 = X2;
			NewNode.Y1 = Y1;
			NewNode.Y2 = Y2;
			NewNode.Layout = Layout;
			NewNode.FileName = FileName;
			NewNode.URL = URL;
			NewNode.TextColor = TextColor;
			NewNode.Style = Style;
			NewNode.ParentPath = ParentPath;
			return NewNode;
		}
		/// <summary>
		/// Returns one pdfmark line ending in CRLF. Title, file and URL strings pass through
		/// PubDoc.FormatPDFString before they are embedded.
		/// </summary>
		public string GetBookMarkPS()
		{
			string sCol;
			string sTitle;
			string sResult;
			// Each RGB byte is scaled to the 0..1 range that pdfmark /C expects, e.g.
			// R=255,G=128,B=0 gives "[1 0.501960784313725 0]"; numbers are written with the
			// SDK's number format, whatever the current culture.
			sCol = "[" + (System.Drawing.Color.FromArgb(TextColor).R / 255d).ToString(PushbuttonPub.NFI) + " " + (System.Drawing.Color.FromArgb(TextColor).G / 255d).ToString(PushbuttonPub.NFI) + " " + (System.Drawing.Color.FromArgb(TextColor).B / 255d).ToString(PushbuttonPub.NFI) + "]";
			sTitle = PubDoc.FormatPDFString(2, m_Title);
			sResult = null;
			// Only the LinkToFile form omits /Count and /Page. Every other case gives /Count as
			// the number of direct children (GetNodeCount(false)) and not the whole subtree.
			switch (Type)
			{
				case BookmarkType.SnapshotView:
					// /FitR opens the page zoomed to the stored rectangle, given in the order X1
					// Y1 X2 Y2.
					sResult = "[ /Title " + sTitle + " /Count " + GetNodeCount(false) + " /C " + sCol + " /F " + Style + " /Page " + Page + " /View [/FitR " + X1.ToString(PushbuttonPub.NFI) + " " + Y1.ToString(PushbuttonPub.NFI) + " " + X2.ToString(PushbuttonPub.NFI) + " " + Y2.ToString(PushbuttonPub.NFI) + "] /OUT pdfmark\r\n";
					break;
				case BookmarkType.LinkToFile:
					// A launch action that opens FileName and has no page target.
					sResult = "[ /C " + sCol + " /F " + m_Style + "/Action /Launch /File " + PubDoc.FormatPDFString(2, m_File) + " /Title " + sTitle + " /OUT pdfmark\r\n";
					break;
				case BookmarkType.JumpToPage:
					sResult = "[ /Title " + sTitle + " /Count " + GetNodeCount(false) + " /C " + sCol + " /F " + Style + " /Page " + Page + " /View [/Fit] /OUT pdfmark\r\n";
					break;
				case BookmarkType.Hyperlink:
					sResult = "[ /Title " + sTitle + " /Count " + GetNodeCount(false) + " /C " + sCol + " /F " + Style + " /Action << /Subtype /URI /URI " + PubDoc.FormatPDFString(2, m_URL) + " >> /OUT pdfmark\r\n";
					break;
				// Any unhandled type falls back to the JumpToPage form, a whole-page /Fit view.
				default:
					sResult = "[ /Title " + sTitle + " /Count " + GetNodeCount(false) + " /C " + sCol + " /F " + Style + " /Page " + Page + " /View [/Fit] /OUT pdfmark\r\n";
					break;
			}
			return sResult;
		}
		public double X1
		{
			get
			{
				return m_X1;
			}
			set
			{
				m_X1 = value;
			}
		}
		public double X2
		{
			get
			{
				return m_X2;
			}
			set
			{
				m_X2 = value;
			}
		}
		public double Y1
		{
			get
			{
				return m_Y1;
			}
			set
			{
				m_Y1 = value;
			}
		}
		public double Y2
		{
			get
			{
				return m_Y2;
			}
			set
			{
				m_Y2 = value;
			}
		}
		public string Layout
		{
			get
			{
				return m_Layout;
			}
			set
			{
				m_Layout = value;
			}
		}
		public string FileName
		{
			get
			{
				return m_File;
			}
			set
			{
				m_File = value;
			}
		}
		public string BookmarkName
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}
		public string URL
		{
			get
			{
				return m_URL;
			}
			set
			{
				m_URL = value;
			}
		}
		public int Page
		{
			set
			{
				m_Page = value;
			}
			get
			{
				return m_Page;
			}
		}
		public string ParentPath
		{
			get
			{
				return m_ParentPath;
			}
			set
			{
				m_ParentPath = value;
			}
		}
		public string HashKey
		{
			get
			{
				return m_HashKey;
			}
			set
			{
				m_HashKey = value;
			}
		}
		public BookmarkType Type
		{
			set
			{
				m_Type = value;
			}
			get
			{
				return m_Type;
			}
		}
		public string Title
		{
			set
			{
				// Keeps the node's displayed text equal to the title. Setting Text directly does
				// not change m_Title, which is what gets exported.
				m_Title = value;
				base.Text = m_Title;
			}
			get
			{
				return m_Title;
			}
		}

		public int TextColor
		{
			get
			{
				return m_Color;
			}
			set
			{
				m_Color = value;
				// The packed ARGB int is expanded here so the tree color matches the /C value that
				// is exported.
				this.ForeColor = Color.FromArgb(m_Color);
			}
		}
		public int Style
		{
			get
			{
				return m_Style;
			}
			set
			{
				// Italic = 1, Bold = 2
				m_Style = value;
				// Value 3 combines italic and bold. Any value outside 0..3 is still stored and
				// exported as /F, but the node's font is left unchanged.
				switch (m_Style)
				{
					case 0:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular);
						break;
					case 1:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F, FontStyle.Italic);
						break;
					case 2:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F, FontStyle.Bold);
						break;
					case 3:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F, FontStyle.Italic | FontStyle.Bold);
						break;
					default:
						return;
				}
			}
		}
	}
}
