namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// A module wrapper as the cyclic LED flash manager keeps it.
	/// </summary>
	public interface IInternalModule_Wrapper : IModule_Wrapper
	{
	}
}
