namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The kinds of resource generators of the resource manager.
	/// </summary>
	public enum GeneratorType
	{
		Edit,
		Frame,
		Menu,
		ToolBar,
		ProgressDialog
	}
}
