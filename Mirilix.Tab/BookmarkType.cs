namespace Mirilix.Tab
{
	/// <summary>
	/// What a bookmark does when clicked; BookmarkNode.GetBookMarkPS writes the pdfmark for each.
	/// </summary>
	public enum BookmarkType
	{
		JumpToPage,
		SnapshotView,
		LinkToFile,
		Hyperlink
	}
}
