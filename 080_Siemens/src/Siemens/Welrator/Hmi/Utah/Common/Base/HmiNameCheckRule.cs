using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The kinds of names a name check rule checks.</summary>
	public enum HmiNameCheckRuleType
	{
		ObjectName,
		UdtName
	}

	/// <summary>
	/// A rule that names of the HMI types it lists must keep; where a name breaks it, the rule's
	/// description tells why.
	/// </summary>
	public abstract class HmiNameCheckRule
	{
		public HmiNameCheckRuleType CurrentHmiNameCheckRuleType { get; protected set; }

		/// <summary>The HMI types whose names the rule checks.</summary>
		public Type[] HmiTypeList { get; protected set; } = new Type[0];

		/// <summary>Why the last name checked broke the rule; null where it kept it.</summary>
		public MultiLanguageStringData RuleDescription { get; protected set; }

		/// <summary>Whether the name keeps the rule; names of types the rule doesn't list always do.</summary>
		public bool Check(string name, Type hmiType)
		{
			this.RuleDescription = null;
			return Array.IndexOf(this.HmiTypeList, hmiType) < 0 || this.CheckRule(name, hmiType);
		}

		protected abstract bool CheckRule(string name, Type hmiType);
	}
}
