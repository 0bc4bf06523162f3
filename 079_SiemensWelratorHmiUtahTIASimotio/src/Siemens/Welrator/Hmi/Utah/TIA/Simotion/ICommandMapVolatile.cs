namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Marks a command map that lives only in memory and is never stored.
	/// </summary>
	public interface ICommandMapVolatile
	{
	}
}
