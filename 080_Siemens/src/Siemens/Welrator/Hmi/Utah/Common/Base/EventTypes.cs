using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The object events a collection or a view follows. Inplace follows every event of the
	/// objects in place; IsEmpty only whether the collection has objects.
	/// </summary>
	[Flags]
	public enum EventTypes
	{
		None = 0,
		ObjectCreated = 1,
		ObjectAdded = 2,
		ObjectDeleted = 4,
		ObjectModified = 8,
		ObjectLoaded = 16,
		ObjectChangedEvent = 32,
		ObjectDeletedEvent = 64,
		ObjectRenamedEvent = 128,
		IsEmpty = 256,
		Inplace = ObjectCreated | ObjectAdded | ObjectDeleted | ObjectModified | ObjectLoaded
	}
}
