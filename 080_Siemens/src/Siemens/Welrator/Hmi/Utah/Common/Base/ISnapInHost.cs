using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Holds a context's snap-ins, one per object type.
	/// </summary>
	public interface ISnapInHost : IUtahServiceContainer
	{
		void Add(Type hmiType, ISnapIn snapin);
		void Remove(Type hmiType);
		ISnapIn GetSnapIn(Type hmiType, LoadOptions loadOptions);
		/// <summary>The snap-in of the type (loaded where it is not yet).</summary>
		ISnapIn this[Type hmiType] { get; }
	}
}
