using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The property is not persisted; given persistence kinds limit that to those kinds, none means
	/// every kind.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class UtahIgnoreAttribute : Attribute
	{
		private readonly string[] persistences;

		public UtahIgnoreAttribute(params string[] persistences)
		{
			this.persistences = persistences ?? new string[0];
		}

		public string[] Persistences { get { return this.persistences; } }

		public bool Ignores(string persistence)
		{
			return this.persistences.Length == 0 || Array.IndexOf(this.persistences, persistence) >= 0;
		}
	}
}
