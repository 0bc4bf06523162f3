using System;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Marks a service that only the types named may get from a container (checked in debug builds
	/// against the caller of GetService).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
	public sealed class UtahRestrictedAttribute : Attribute
	{
		public UtahRestrictedAttribute(params Type[] allowedCallers)
		{
			this.AllowedCallers = allowedCallers ?? new Type[0];
		}

		public Type[] AllowedCallers { get; }

		/// <summary>Whether the caller is one of the types named (or derived from one).</summary>
		public bool Allowed(Type callerType)
		{
			return Array.Exists(this.AllowedCallers, allowed => allowed.IsAssignableFrom(callerType));
		}
	}
}
