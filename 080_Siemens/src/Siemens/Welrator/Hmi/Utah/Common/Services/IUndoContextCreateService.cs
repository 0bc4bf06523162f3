namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>Makes the undo contexts of the views.</summary>
	public interface IUndoContextCreateService
	{
		IUndoContext CreateUndoContext(bool isGlobal);
	}
}
