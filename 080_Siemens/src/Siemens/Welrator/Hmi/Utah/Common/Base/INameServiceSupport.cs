namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager that keeps its objects in system folders and wants to hear when one is created.
	/// </summary>
	public interface INameServiceSupport
	{
		void DoSystemFolderCreated(IHmiObject systemFolder);
	}
}
