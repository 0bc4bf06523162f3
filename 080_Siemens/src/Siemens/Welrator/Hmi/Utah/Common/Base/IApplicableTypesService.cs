using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The service that knows which types stand for a type in the editors (the integrated types of a
	/// type).
	/// </summary>
	public interface IApplicableTypesService
	{
		/// <summary>The types that stand for the given type; null where there are none.</summary>
		IEnumerator GetApplicableTypes(Type type);
	}
}
