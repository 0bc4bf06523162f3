using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The references an HMI object holds to others, or others hold to it: the handles of the
	/// objects on the other side.
	/// </summary>
	public interface IHmiObjectReferences : IEnumerable
	{
		int Count { get; }

		/// <summary>Adds the handle; false where it is there already.</summary>
		bool Add(HmiObjectHandle handle);

		bool Remove(HmiObjectHandle handle);

		/// <summary>The objects of the type (by its full name) among the references.</summary>
		IList GetReferencingObjects(string hmiTypeFullName);

		IList GetReferencingObjects(Type hmiType);

		IList GetReferencingObjects(Type hmiType, bool returnBase);

		/// <summary>The objects of the type among the references that the selector chooses.</summary>
		IList GetReferencingObjects(string hmiTypeFullName, IHmiObjectMemberSelector selector, bool returnBase);
	}
}
