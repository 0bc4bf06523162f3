namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Toolbox;

    /// <summary>
    /// Storage of properties needed during compilation
    /// </summary>
    public interface ICompileContext : IActionContext, System.IDisposable
    {
        /// <summary>
        /// The code block being compiled.
        /// </summary>
        ICodeBlock CodeBlock { get; }
        /// <summary>
        /// Compile messages are collected here.
        /// </summary>
        IFeedbackContext FeedbackContext { get; }
        /// <summary>
        /// Records an ident that blocks the use of a block number.
        /// </summary>
        void LogNumberBlockingIdent(IIdent ident);
        /// <summary>
        /// Records an ident that blocks the use of a name, at the given offset in the source.
        /// </summary>
        void LogNameBlockingIdent(IIdent ident, uint offset);

        /// <summary>
        /// Objects store data in memory, which must be consumed with a call to StoreResults
        /// </summary>
        void StoreResults();

        /// <summary>
        /// Services are stored per compile unit; get one back with GetService and the same unit.
        /// </summary>
        void AddService<T>(ICompileUnit compileUnit, T service) where T: class;
        /// <summary>
        /// Looks a service up by compile unit and type.
        /// </summary>
        T GetService<T>(ICompileUnit compileUnit) where T: class;
    }
}
