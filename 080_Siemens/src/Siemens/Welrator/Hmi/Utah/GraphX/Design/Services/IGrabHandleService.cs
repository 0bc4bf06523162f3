namespace Siemens.Welrator.Hmi.Utah.GraphX.Design.Services
{
	/// <summary>The grab handles of the screen editor's selection; Update redraws them after the selected items changed.</summary>
	public interface IGrabHandleService
	{
		void Update();
	}
}
