using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The constraints a user's input for a value must meet: its type and range, length, decimal
	/// places, characters that may not be typed and any further rule.
	/// </summary>
	public interface IUserInputConstraints
	{
		char[] DeadCharacters { get; }
		int MaxLength { get; }
		int DecimalPlaces { get; }
		Type CompatibleType(out object minValue, out object maxValue);
		bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage);
	}
}
