using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A snap-in of the workbench that wraps one HMI frame and the view shown in it.
	/// </summary>
	public interface IWrappedUtahFrame
	{
		IFrame Frame { get; }
		IView View { get; }
	}
}
