namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An editor that works in a project context, which its user hands it.
	/// </summary>
	public interface IUtahContext
	{
		IContext UtahContext { get; set; }
	}
}
