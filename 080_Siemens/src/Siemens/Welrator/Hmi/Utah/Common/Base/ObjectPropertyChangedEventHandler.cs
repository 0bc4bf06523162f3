/*
 * Delegate for listeners told that an edited object's property changed by itself.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void ObjectPropertyChangedEventHandler(object sender, ObjectPropertyChangedEventArgs e);
}
