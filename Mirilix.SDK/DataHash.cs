using System;
using System.Collections;

namespace Mirilix.SDK
{
	/// <summary>
	/// A settings table by key. Values come in as strings ("0", "1", "2.5", "True") or as typed
	/// values, and are read back as the type asked for. UpdateSettings keeps the current values as
	/// the ones RestoreSettings goes back to.
	/// </summary>
	public class DataHash
	{
		protected Hashtable m_oSettings = new Hashtable();
		private Hashtable m_oRestore = new Hashtable();

		public void Set(string pKey, object pValue)
		{
			m_oSettings[pKey] = pValue;
		}

		public object Get(string pKey)
		{
			return m_oSettings[pKey];
		}

		/// <summary>
		/// Stores the value as text: true/false as "1"/"0", numbers in the invariant form.
		/// </summary>
		public void SetString(string pKey, object pValue)
		{
			Set(pKey, ToText(pValue));
		}

		/// <summary>
		/// The value as text; null when the key was never set.
		/// </summary>
		public string GetString(string pKey)
		{
			return ToText(Get(pKey));
		}

		public int GetInt(string pKey)
		{
			object value = Get(pKey);
			if(value is string)
				return (int)double.Parse((string)value, PushbuttonPub.NFI);
			if(value is bool)
				return (bool)value ? 1 : 0;
			return value == null ? 0 : Convert.ToInt32(value, PushbuttonPub.NFI);
		}

		public double GetDouble(string pKey)
		{
			object value = Get(pKey);
			if(value is string)
				return double.Parse((string)value, PushbuttonPub.NFI);
			if(value is bool)
				return (bool)value ? 1 : 0;
			return value == null ? 0 : Convert.ToDouble(value, PushbuttonPub.NFI);
		}

		/// <summary>
		/// "1", "True" or any number but 0 is true; a key never set is false.
		/// </summary>
		public bool GetBool(string pKey)
		{
			object value = Get(pKey);
			bool result;
			if(value is string && bool.TryParse((string)value, out result))
				return result;
			if(value is bool)
				return (bool)value;
			return GetDouble(pKey) != 0;
		}

		/// <summary>
		/// The current values become the ones RestoreSettings goes back to.
		/// </summary>
		public void UpdateSettings()
		{
			m_oRestore = (Hashtable)m_oSettings.Clone();
		}

		/// <summary>
		/// Goes back to the values of the last UpdateSettings.
		/// </summary>
		public void RestoreSettings()
		{
			m_oSettings = (Hashtable)m_oRestore.Clone();
		}

		private static string ToText(object pValue)
		{
			if(pValue is bool)
				return (bool)pValue ? "1" : "0";
			if(pValue is IFormattable)
				return ((IFormattable)pValue).ToString(null, PushbuttonPub.NFI);
			return pValue == null ? null : pValue.ToString();
		}
	}
}
