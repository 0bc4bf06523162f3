using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Restricts a service to the types named (relative to the HMI namespace, separated by ;), with the reason.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class UtahRestrictedAccessAttribute : Attribute
	{
		public UtahRestrictedAccessAttribute(string allowedTypes, string reason)
		{
			this.AllowedTypes = allowedTypes;
			this.Reason = reason;
		}

		public string AllowedTypes { get; }

		public string Reason { get; }
	}
}
