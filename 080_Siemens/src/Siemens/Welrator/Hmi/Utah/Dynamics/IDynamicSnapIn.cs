using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Dynamics
{
	/// <summary>
	/// The snap-in of the animations and event scripts of screen objects: it hands out the
	/// dynamic objects of the selected objects' properties for an editor view.
	/// </summary>
	public interface IDynamicSnapIn
	{
		/// <summary>
		/// The dynamic objects (<see cref="IDynamicObject"/>) of the named properties of the
		/// selected object (and the other selected objects) for the view; when create is set, a
		/// missing one is made.
		/// </summary>
		ArrayList GetDynamicObjects(object selectedObject, object[] selectedObjects, string viewName, ArrayList propertyNames, bool create);
	}
}
