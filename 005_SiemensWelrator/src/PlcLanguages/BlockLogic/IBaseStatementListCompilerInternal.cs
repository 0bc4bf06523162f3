/*
 * Extends the statement-list compiler contract with internal operations: loading XML into
 * statements, clearing them, updating operands and calls, and exposing the ident manager, compile
 * unit and error logger in use.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal functionality of the statement list compilers.
    /// </summary>
    public interface IBaseStatementListCompilerInternal : IBaseStatementListCompiler
    {
        bool SetXml(bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile);

        /// <summary>
        /// Same as the other SetXml but with explicit network XML; both share the same flag list
        /// and return a success flag.
        /// </summary>
        bool SetXml(string XmlNet, bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile);

        IIdentManager IdentManager { get; set; }

        ICompileUnitInternal CompileUnit { get; }

        IErrorLogger ErrorLogger { get; }

        void ClearStatements(bool bRemoveXRef, bool bRemoveComments);

        bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls);

        bool UpdateAllCalls();

        bool UpdateCall(int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider = null);
    }
}
