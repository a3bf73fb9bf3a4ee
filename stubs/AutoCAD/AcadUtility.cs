// Stand-in for the AutoCAD host (its automation object model): a small working replacement written for this project; not Autodesk's code, the host is not rebuilt.
using System;
using System.Globalization;

namespace AutoCAD
{
	/// <summary>
	/// Input on the command line, here the console, and coordinates in the stand-in's plain view.
	/// </summary>
	public class AcadUtility
	{
		/// <summary>Prompts on the console and reads a point typed as "x,y" or "x,y,z"; gives X, Y, Z.</summary>
		public object GetPoint(object Point, object Prompt)
		{
			return ReadPoint(Prompt);
		}

		/// <summary>Prompts for the other corner of a rectangle from Point, read as GetPoint reads.</summary>
		public object GetCorner(object Point, object Prompt)
		{
			return ReadPoint(Prompt);
		}

		/// <summary>
		/// The stand-in has one plain view: no twist, no zoom, no viewports, and the UCS is the
		/// world. World, display and paper space coordinates are therefore the same; the point
		/// comes back as X, Y, Z. As in AutoCAD, paper space DCS converts only to or from display DCS.
		/// </summary>
		public object TranslateCoordinates(object Point, AcCoordinateSystem FromCoordSystem, AcCoordinateSystem ToCoordSystem, int Displacement, object OCSNormal)
		{
			if ((FromCoordSystem == AcCoordinateSystem.acPaperSpaceDCS) != (ToCoordSystem == AcCoordinateSystem.acPaperSpaceDCS)
				&& FromCoordSystem != AcCoordinateSystem.acDisplayDCS && ToCoordSystem != AcCoordinateSystem.acDisplayDCS)
				throw new ArgumentException("Paper space DCS converts only to or from display DCS.");
			Array lPoint = (Array)Point;
			double[] lResult = new double[3];
			for (int i = 0; i < lPoint.Length && i < 3; i++)
				lResult[i] = Convert.ToDouble(lPoint.GetValue(i));
			return lResult;
		}

		/// <summary>As AutoCAD's command line: asks again after input that is not a point; the end of input cancels.</summary>
		private static double[] ReadPoint(object pPrompt)
		{
			while (true)
			{
				Console.Out.Write(pPrompt as string);
				Console.Out.Flush();
				string lLine = Console.In.ReadLine();
				if (lLine == null)
					throw new OperationCanceledException("*Cancel*");
				string[] lParts = lLine.Split(',');
				double[] lPoint = new double[3];
				bool lOk = lParts.Length == 2 || lParts.Length == 3;
				for (int i = 0; lOk && i < lParts.Length; i++)
					lOk = double.TryParse(lParts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lPoint[i]);
				if (lOk)
					return lPoint;
				Console.Out.WriteLine("Invalid point.");
			}
		}
	}
}
