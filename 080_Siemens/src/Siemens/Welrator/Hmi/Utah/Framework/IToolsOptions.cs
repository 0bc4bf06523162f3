namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A page of the tools options dialog.
	/// </summary>
	public interface IToolsOptions
	{
	}
}
