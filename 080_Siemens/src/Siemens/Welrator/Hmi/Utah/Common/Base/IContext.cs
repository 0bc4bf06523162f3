namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The environment of a project or snap-in: its services, its project, its parent context and
	/// the named storages kept in it.
	/// </summary>
	public interface IContext : IUtahServiceContainer
	{
		bool IsSnapinContext { get; }
		bool IsProjectContext { get; }
		IHmiObject Project { get; }
		new IContext Parent { get; }
		bool IsProjectOpened { get; }
		bool IsProjectNewCreated { get; }
		ProjectTargets ProjectTarget { get; }
		string ProjectPurpose { get; }
		IVersionInfo GetVersion();
		IContextStorage CreateContextStorage(string name);
		IContextStorage GetContextStorage();
		IContextStorage GetContextStorage(string name);
		IContextStorage GetContextStorage(string name, bool checkParent);
		bool ExistsContextStorage(string name);
		bool ExistsContextStorage(string name, bool checkParent);
		void DeleteContextStorage(string name);
		void DeleteContextStorage(IContextStorage contextStorage);
		bool IsEquivalent(IContext otherContext);
		IMemoryMonitor MemoryMonitor { get; }
		/// <summary>Checks that the services attached to the context (and its children) may run here.</summary>
		void CheckRunPermissionOfAttachedServices();
	}
}
