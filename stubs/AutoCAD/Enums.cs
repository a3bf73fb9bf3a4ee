// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
namespace AutoCAD
{
	// The numbers are the host's own: the plug-in stores them as integers in its page setups.

	public enum AcActiveSpace
	{
		acPaperSpace = 0,
		acModelSpace = 1
	}

	public enum AcWindowState
	{
		acNorm = 1,
		acMin = 2,
		acMax = 3
	}

	public enum AcRegenType
	{
		acActiveViewport = 0,
		acAllViewports = 1
	}

	public enum AcCoordinateSystem
	{
		acWorld = 0,
		acDisplayDCS = 2,
		acPaperSpaceDCS = 3
	}

	public enum AcPlotType
	{
		acDisplay = 0,
		acExtents = 1,
		acLimits = 2,
		acView = 3,
		acWindow = 4,
		acLayout = 5
	}

	public enum AcPlotRotation
	{
		ac0degrees = 0,
		ac90degrees = 1,
		ac180degrees = 2,
		ac270degrees = 3
	}

	public enum AcPlotPaperUnits
	{
		acInches = 0,
		acMillimeters = 1
	}

	/// <summary>
	/// The standard scales, paper to drawing; AcadLayout.StandardRatio holds their ratios in this order.
	/// </summary>
	public enum AcPlotScale
	{
		acScaleToFit = 0,
		ac1_128in_1ft, ac1_64in_1ft, ac1_32in_1ft, ac1_16in_1ft, ac3_32in_1ft, ac1_8in_1ft,
		ac3_16in_1ft, ac1_4in_1ft, ac3_8in_1ft, ac1_2in_1ft, ac3_4in_1ft, ac1in_1ft, ac3in_1ft,
		ac6in_1ft, ac1ft_1ft, ac1_1, ac1_2, ac1_4, ac1_8, ac1_10, ac1_16, ac1_20, ac1_30, ac1_40,
		ac1_50, ac1_100, ac2_1, ac4_1, ac8_1, ac10_1, ac100_1
	}
}
