using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	/// <summary>
	/// Comparer for REF_TO type and Quoted/Unquoted tag names.
	/// </summary>
	internal class QuotedEqualityComparer : IEqualityComparer<string>
	{
		/// <summary>
		/// The trailing space is part of the prefix, so "REF_TO" followed directly by a quote does
		/// not match. TryRemoveRefTo relies on its length of 7.
		/// </summary>
		private const string c_RefTo = "REF_TO ";

		/// <inheritdoc/>
		bool IEqualityComparer<string>.Equals(string x, string y)
		{
			// Both sides are normalised first, so "type", "\"type\"" and "REF_TO type" against
			// "REF_TO \"type\"" compare equal. The comparison stays case-sensitive.
			return EqualityComparer<string>.Default.Equals(Quote(x), Quote(y));
		}

		/// <inheritdoc/>
		int IEqualityComparer<string>.GetHashCode(string obj)
		{
			// Must hash the quoted form so that strings that are equal under Equals also share a
			// hash code.
			return Quote(obj).GetHashCode();
		}

		/// <summary>
		/// Quote the string
		/// </summary>
		/// <remarks>If the string is already quoted do nothing</remarks>
		private string Quote(string name)
		{
			// TIA-42779 - quote REF_TO type. The possible list of return
			// types contains 'REF_TO "type"' when only '"type"' was given.
			if (!IsQuoted(name))
			{
				// TIA-42779 - remove the possible 'REF_TO ' text and add it
				// after quoting, due to possible leading REF_TO in search
				// results. The two strings must be handled separately.
				bool hasRefTo = TryRemoveRefTo(name, out string unquotedString);
				// Only the part after REF_TO is wrapped: "REF_TO T" becomes "REF_TO \"T\"", not
				// "\"REF_TO T\"".
				unquotedString = '\"' + unquotedString + '\"';
				return hasRefTo ? c_RefTo + unquotedString : unquotedString;
			}

			return name;
		}

		/// <summary>
		/// Check whether the string is already quoted or not.
		/// </summary>
		/// <remarks>It is a simple check only for the first and last
		/// characters.</remarks>
		private bool IsQuoted(string name)
		{
			// TIA-42779 - just in case 'REF_TO *type* (already quoted)' might be searched
			TryRemoveRefTo(name, out name);
			// A single quote character has length 1 and counts as unquoted, so it is wrapped
			// again.
			return name.Length >= 2 && name[0] == '\"' && name[name.Length - 1] == '\"';
		}

		/// <summary>
		/// Try to remove the 'REF_TO ' text.
		/// </summary>
		/// <returns><see langword="true"/>, if the text contained 'REF_TO ', otherwise <see langword="false"/>.</returns>
		private bool TryRemoveRefTo(string source, out string result)
		{
			// The match is ordinal, case-sensitive and only at the very start, so a leading space
			// or "ref_to " is left as it is.
			if (source.StartsWith(c_RefTo))
			{
				// Must stay in step with the length of c_RefTo.
				result = source.Substring(7); // 7 is the length of "REF_TO "
				return true;
			}

			result = source;
			return false;
		}
	}
}
