/*
 * Holds the four strings for one export: source file, layout, page setup and destination. Source
 * and page setup are fixed at construction; destination and layout can be changed later.
 */
using System;
using System.Windows.Forms;


using Mirilix.SDK;


class ExportRequest
{
  private String sourceFile;
  private String destination;
	private String layout;
	private String pageSetup;
	/// <summary>
	/// Arguments come in the order source, layout, page setup, destination.
	/// </summary>
	public ExportRequest ( String pSourceFile, String pLayout, String pPageSetup, String pDest )
	{
		sourceFile = pSourceFile;
		destination = pDest;
		layout = pLayout;
		pageSetup = pPageSetup;
	}

  public String SourceFile
	{
		get { return  sourceFile; }
	}

  public String Destination
	{
		get { return  destination; }
		set { destination = value; }
	}

  public String Layout
	{
		get { return  layout; }
		set { layout = value; }
	}

  public String PageSetup
	{
		get { return  pageSetup; }
	}
}
