namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	#region Using Directives
	using Siemens.Automation.Basics.Collections.Generic;
	#endregion

	/// <summary>
	/// Pools equal strings so repeated values from libraries share one instance.
	/// </summary>
	internal static class LibraryPool
	{
		/// <summary>
		/// A pool containing all the strings that are in a project and common libraries.
		/// It is used as shared string bas.
		/// </summary>
		public static string ShareString(string str)
		{
			// Null is passed through and never stored.
			if (str == null)
			{
				return null;
			}

			string internedStr;
			if (s_StringDict.TryGetValue(str, out internedStr))
			{
				return internedStr;
			}
			else
			{
				// In .NET the string is referenced by the system.
				str = string.IsInterned(str) ?? str;
				s_StringDict.Add(str, str);

				return str;
			}
		}

		static private readonly PEDictionary<string, string> s_StringDict = new PEDictionary<string, string>();
	}
}
