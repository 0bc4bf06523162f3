namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>The view of a screen in the screen editor (the parent of its screen items' views): the screen it shows.</summary>
	public interface IScreenView
	{
		IHmiScreen HmiScreen { get; }
	}
}
