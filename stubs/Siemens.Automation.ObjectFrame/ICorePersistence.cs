// Stands in for the host framework's object frame: the persistence of the open project, with its
// context and the services on it (e.g. the notification service).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICorePersistence
    {
        ICoreContext ProjectContext { get; }

        /// <summary>The service of type <typeparamref name="T"/> the persistence offers; false (and null) if none.</summary>
        bool TryGetService<T>(out T service) where T : class;
    }
}
