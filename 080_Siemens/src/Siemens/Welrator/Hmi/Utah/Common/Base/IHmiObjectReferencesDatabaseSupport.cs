using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// References of an object that are written to the project database: the references added and
	/// removed since the object was last saved.
	/// </summary>
	public interface IHmiObjectReferencesDatabaseSupport
	{
		IList InsertedReferences { get; }

		IList DeletedReferences { get; }
	}
}
