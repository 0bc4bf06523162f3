using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Describes the order of compilation.
    /// </summary>
    [PublicUse]
    public enum ClientCompileOrder
    {
        /// <summary>
        /// Before all clients.
        /// </summary>
        BeforeAllClients = -100,
        
        /// <summary>
        /// ProDia TagTable Instance Supervision Creator.
        /// </summary>
        ProDiagTagTableInstanceSupervisionCreator = -1,

        /// <summary>
        /// Default client.
        /// </summary>
        DefaultClient = 0,

        /// <summary>
        /// Document based background compiler (Make).
        /// </summary>
        DocBasedBackgroundCompiler = 1,

        /// <summary>
        /// STEP 7 Compiler.
        /// </summary>
        Step7Compiler = 2,

        /// <summary>
        /// After all clients
        /// </summary>
        AfterAllClients = 100,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        First = 101,
        None = 102,
        // The safety compile selector's order: after the compile of every other client (050).
        Post = 103,
    }
}
