/*
 * Delegate for listeners told that a property changed, with its former value.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs args);
}
