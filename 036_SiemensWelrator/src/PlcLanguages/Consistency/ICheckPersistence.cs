using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// Checks a whole persistence rather than one object; with repair set to false the repository
    /// must stay unchanged.
    /// </summary>
    public interface ICheckPersistence : IConsistencyProvider
    {
        /// <returns>true, if some changed have been done to the repository.</returns>
        /// <remarks>If in checkmode, implementations should set the repair parameter always to 'false' in order to prevent any changes to the repository</remarks>
        bool Do(ICorePersistence persistence, ICoreContext context, bool repair, ICheckConsistencyService service);
    }
}
