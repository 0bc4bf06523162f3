namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A service that a container attaches to its context and detaches again.
	/// </summary>
	public interface ILoadable
	{
		bool Attach(IContext context);
		void PostAttach();
		PreDetachResult PreDetach(bool canCloseQuery);
		void Detach();
	}
}
