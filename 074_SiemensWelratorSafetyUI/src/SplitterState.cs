using System;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// State of the navigator splitter
	/// </summary>
	[Serializable]
	public enum SplitterState
	{
		/// <summary>
		/// Maximized state
		/// </summary>
		Maximized,

		/// <summary>
		/// Minimized state
		/// </summary>
		Minimized,

		/// <summary>
		/// Default state
		/// </summary>
		None
	}
}
