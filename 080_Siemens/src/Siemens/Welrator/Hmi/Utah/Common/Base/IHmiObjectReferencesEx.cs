using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The references of an object with their project: the handles of a type, and whether a handle is among them.</summary>
	public interface IHmiObjectReferencesEx : IHmiObjectReferences
	{
		/// <summary>The manager host the references are resolved in.</summary>
		IManagerHost ManagerHost { get; }

		/// <summary>The handles (HmiObjectHandle) of the objects of the type.</summary>
		IHmiObjectHandleList GetReferencesByType(Type hmiType);

		bool Contains(HmiObjectHandle handle);

		/// <summary>The handle at the index.</summary>
		HmiObjectHandle this[int index] { get; }
	}
}
