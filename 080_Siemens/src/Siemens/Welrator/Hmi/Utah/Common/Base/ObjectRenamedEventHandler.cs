/*
 * Delegate for listeners told that an object was renamed, with the old and new names.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void ObjectRenamedEventHandler(object sender, ObjectRenamedEventArgs args);
}
