using System;
using System.Globalization;
using System.Threading;

namespace Mirilix.SDK.Tests
{
	/// <summary>
	/// The current culture set to one, until disposed.
	/// </summary>
	sealed class CultureScope : IDisposable
	{
		readonly CultureInfo m_oOld = Thread.CurrentThread.CurrentCulture;

		public CultureScope(string pName)
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo(pName);
		}

		public void Dispose()
		{
			Thread.CurrentThread.CurrentCulture = m_oOld;
		}
	}
}
