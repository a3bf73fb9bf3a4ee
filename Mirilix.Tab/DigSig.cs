namespace Mirilix.Tab
{
	/// <summary>
	/// A signature field: its title and description, its rectangle (X1, Y1, X2, Y2) and the
	/// layout it goes on. DigSigForm shows one and writes the user's input back into it.
	/// </summary>
	public class DigSig
	{
		public string Name = "";
		public string Description = "";
		public double X1;
		public double Y1;
		public double X2;
		public double Y2;
		public string Layout = "";
	}
}
