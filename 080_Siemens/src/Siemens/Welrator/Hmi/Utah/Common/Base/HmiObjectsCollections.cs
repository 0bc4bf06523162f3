namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Collections of a manager's objects.
	/// </summary>
	public static class HmiObjectsCollections
	{
		/// <summary>A static collection of all (not deleted) objects of the manager.</summary>
		public static IHmiObjectCollection GetHmiObjectCollection(this IHmiObjects manager)
		{
			return manager.GetHmiObjectCollection(null, Selector.Create());
		}
	}
}
