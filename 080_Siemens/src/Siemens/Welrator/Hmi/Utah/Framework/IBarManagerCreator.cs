using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Builds the main window's bars and keeps them updated.
	/// </summary>
	public interface IBarManagerCreator : ILoadable
	{
		IList Bars { get; }
		void ExtendActiveResources(IList list);
		void StartManagerUpdates();
		void StopManagerUpdates();
		DevExpress.XtraBars.BarManager Manager { get; }
		/// <summary>The document manager of the tabbed views; null in skins without one.</summary>
		DevExpress.XtraBars.Docking2010.DocumentManager DocumentManager { get; }
		/// <summary>The custom visible state of a resource that is shown (newState) or hidden.</summary>
		Siemens.Welrator.Hmi.Utah.Framework.Resources.CustomVisibleStates SetResourceCustomState(Siemens.Welrator.Hmi.Utah.Framework.Resources.ICustomResource res, bool newState);
		/// <summary>Stores the visible tool bars as the active resources of the active view's snap-in.</summary>
		void UpdateDefaultActiveResources(bool checkGlobal);
	}
}
