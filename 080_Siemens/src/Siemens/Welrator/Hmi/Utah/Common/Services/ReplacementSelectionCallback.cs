using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Lets the user choose what a replace takes over: the entries are keyed by type name
	/// (ReplacementSelectionEntry values); false where the user cancels.
	/// </summary>
	public delegate bool ReplacementSelectionCallback(IDictionary entries);
}
