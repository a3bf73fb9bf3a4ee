// Stand-in for Brewery.Core (the PostScript-to-PDF engine): a small working replacement written for this project; not the maker's code.
namespace Mirilix.Brewery
{
	/// <summary>
	/// Results of PsDoc.SaveAs. The numbers are those of the SDK's pbSaveAsResultEnu, which casts this one.
	/// </summary>
	public enum pbSaveAsResultEnu
	{
		pbSaveSuccessful				= 0,
		pbSaveNoPsFiles					= -1,
		pbSaveConverterNotAvail			= -3,
		pbSaveFileTypeNotAvail			= -4,
		pbSaveCreateTempTargetPsFailed	= -5,
		pbSaveAddingPsFileFailed		= -7,
		pbSaveErrorDLL					= -9,
		pbSaveDeleteExistingTargetFailed	= -10,
		pbSaveViewerNotInstalled		= -12,
		pbSaveBlankTargetFileName		= -14
	}

	/// <summary>
	/// Same names and numbers as the SDK's pbColorDepthEnu.
	/// </summary>
	public enum pbColorDepthEnu
	{
		cMonochrome = 0,
		cGrayScale = 1,
		c16Color = 2,
		c256Color = 3,
		c24BitColor = 4
	}

	/// <summary>
	/// Output types the converter writes (AConverter.SupportedFileTypes).
	/// </summary>
	public enum pbFileTypeEnu
	{
		pbFilePDF = 0,
		pbFileTIFF = 1,
		pbFilePNG = 2,
		pbFileJPEG = 3,
		pbFileBMP = 4
	}

	/// <summary>
	/// Kind of a page file given to PsDoc.AddPsFileEx: a temporary one (a plot made for this
	/// document) is deleted with the job when the Delete PostScript setting is on.
	/// </summary>
	public enum pbPsFileTypeEnu
	{
		pbPsFileKeep = 0,
		pbPsFileTemp = 1
	}

	/// <summary>
	/// Image compression, numbered as JobOpts.ImageCompression documents it.
	/// </summary>
	public enum pbCompressionEnu
	{
		pbCompHighFlate = 0,
		pbCompHighJpeg = 1,
		pbCompHighRLE = 2,
		pbCompNormFlate = 3,
		pbCompNormJpeg = 4,
		pbCompNormRLE = 5,
		pbCompHigh = 7,
		pbCompHighJpeg12 = 8,
		pbCompNormJpeg12 = 9
	}

	/// <summary>
	/// Landscape exchanges the page's width and height.
	/// </summary>
	public enum pbPsOrientationEnu
	{
		pbPortrait = 0,
		pbLandscape = 1
	}
}
