using System;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// The paper units a tab shows its values in (the base unit, picked by the user), and the
	/// conversions between it and inches or millimetres. Numbers are written as the settings keep
	/// them (PushbuttonPub.NFI).
	/// </summary>
	public class Units
	{
		/// <summary>
		/// Numbers follow PaperUnits: 0 inches, 1 millimetres.
		/// </summary>
		public enum BbUnits
		{
			inch = 0,
			mm = 1
		}

		private const double MM_PER_INCH = 25.4;

		private BbUnits m_eUnit = BbUnits.inch;

		/// <summary>
		/// Raised when the base unit changes, before it does: handlers convert the values they show
		/// from the old base unit with ConvertFromBaseUnit(value, pNewUnit).
		/// </summary>
		public event OnUnitsChangedDelegate OnUnitsChanged;

		public BbUnits Unit
		{
			get { return m_eUnit; }
			set
			{
				if(value == m_eUnit)
					return;
				if(OnUnitsChanged != null)
					OnUnitsChanged(value);
				m_eUnit = value;
			}
		}

		public string UnitText(BbUnits pUnit)
		{
			return pUnit == BbUnits.mm ? "Millimeters" : "Inches";
		}

		/// <summary>
		/// A value in the base unit, in pUnit.
		/// </summary>
		public double ConvertFromBaseUnit(double pValue, BbUnits pUnit)
		{
			return ToUnit(pValue, m_eUnit, pUnit);
		}

		/// <summary>
		/// A value in the base unit, in pUnit, formatted for pUnit; empty stays empty.
		/// </summary>
		public string ConvertFromBaseUnit(string pValue, BbUnits pUnit)
		{
			if(pValue == null || pValue.Length == 0)
				return "";
			return Format(ToUnit(double.Parse(pValue, PushbuttonPub.NFI), m_eUnit, pUnit), pUnit);
		}

		/// <summary>
		/// A value in pUnit, in the base unit, formatted for it; empty stays empty.
		/// </summary>
		public string ConvertToBaseUnit(string pValue, BbUnits pUnit)
		{
			if(pValue == null || pValue.Length == 0)
				return "";
			return Format(ToUnit(double.Parse(pValue, PushbuttonPub.NFI), pUnit, m_eUnit), m_eUnit);
		}

		/// <summary>
		/// Writes the box's number with the decimals of the base unit.
		/// </summary>
		public void FormatTextBox(ref TextBox pTextBox)
		{
			FormatTextBox(ref pTextBox, m_eUnit);
		}

		/// <summary>
		/// Writes the box's number with the decimals of pUnit: 3 for inches, 2 for millimetres.
		/// </summary>
		public void FormatTextBox(ref TextBox pTextBox, BbUnits pUnit)
		{
			if(pTextBox.Text.Length > 0)
				pTextBox.Text = Format(double.Parse(pTextBox.Text, PushbuttonPub.NFI), pUnit);
		}

		private static double ToUnit(double pValue, BbUnits pFrom, BbUnits pTo)
		{
			if(pFrom == pTo)
				return pValue;
			return pTo == BbUnits.mm ? pValue * MM_PER_INCH : pValue / MM_PER_INCH;
		}

		private static string Format(double pValue, BbUnits pUnit)
		{
			return pValue.ToString(pUnit == BbUnits.mm ? "0.00" : "0.000", PushbuttonPub.NFI);
		}
	}
}
