/*
 * Renames one instruction's parameters between old and new names by using a list of name pairs. A
 * trailing run of digits is split off, the remaining base name is matched ignoring case against
 * one side of the pairs, and the digits are appended to the matched name. A name with no matching
 * pair is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
	class InstructionParameters
	{
		public InstructionParameters(IList<ParameterName> parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			Parameters = parameters;
		}

		public IList<ParameterName> Parameters { get; }

		public string GetNewParameterName(string parameterName)
		{
			// A null or empty name, or an empty rule list, is returned as is without any matching.
			if (string.IsNullOrEmpty(parameterName) || Parameters == null || Parameters.Count == 0)
			{
				return parameterName;
			}

			// Splits off trailing digits only. For example, "IN12" gives base "IN" and number
			// "12", and "IN" gives number "". A name made only of digits gives an empty base.
			string baseParameter = parameterName.TrimEnd(("0123456789").ToCharArray());
			string number = parameterName.Substring(baseParameter.Length);
			// The first match wins if several pairs share an old name. With no match,
			// FirstOrDefault returns a default ParameterName whose names are null, and the check
			// below treats that as no match.
			var rule = Parameters.FirstOrDefault(x => x.OldName.Equals(baseParameter, StringComparison.InvariantCultureIgnoreCase));

			if (!string.IsNullOrEmpty(rule.NewName))
			{
				if (string.IsNullOrEmpty(number))
				{
					return rule.NewName;
				}

				// Keeps the index. With a pair "IN" to "X", "in3" gives "X3".
				return rule.NewName + number;
			}

			return parameterName;
		}

		public string GetOldParameterName(string parameterName)
		{
			if (string.IsNullOrEmpty(parameterName) || Parameters == null || Parameters.Count == 0)
			{
				return parameterName;
			}

			string baseParameter = parameterName.TrimEnd(("0123456789").ToCharArray());
			string number = parameterName.Substring(baseParameter.Length);
			// Same steps as GetNewParameterName, but matching on NewName and returning OldName
			// with the digits appended.
			var rule = Parameters.FirstOrDefault(x => x.NewName.Equals(baseParameter, StringComparison.InvariantCultureIgnoreCase));
			if (!string.IsNullOrEmpty(rule.OldName))
			{
				if (string.IsNullOrEmpty(number))
				{
					return rule.OldName;
				}

				return rule.OldName + number;
			}

			return parameterName;
		}
	}

	/// <summary>
	/// A value type, so a default instance has null OldName and NewName, and the lookups above rely
	/// on that to detect a miss.
	/// </summary>
	struct ParameterName
	{
		public ParameterName(string oldName, string newName)
		{
			OldName = oldName;
			NewName = newName;
		}

		public string OldName { get; }

		public string NewName { get; }
	}
}
