using System;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The arguments of the event "CultureChanging": the culture the user interface changes to.
	/// </summary>
	public class CultureChangeEventArgs : EventArgs
	{
		public CultureChangeEventArgs(CultureInfo newCulture)
		{
			this.NewCulture = newCulture;
		}

		public CultureInfo NewCulture { get; }
	}
}
