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
	}
}
