/*
 * Disposable wrapper over the ident factory and ident manager that creates constant and named
 * value usages, looks idents up by reference id or network, and adds or removes cross-reference
 * locations keyed by reference id and uid.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using System;
using System.Collections;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    internal interface IIdentManagerWrapper : IDisposable
    {
        IIdentFactoryInternal IdentFactory { get; }
        IIdentManagerExternal IdentManager { get; }

        bool AddAdditionalXRefLocation(int refId, int oldUId, int newUId);

        IIdent CreateConstantUsage(string input, CrossRefAccessKind accessKind, int uid);
        IIdent CreateNamedValueUsage(IInitInfo initInfo, CrossRefAccessKind accessKind, int uid);

        /// <summary>
        /// Lookup by reference id; throwing on error is opt-in through throwOnError, which defaults
        /// to false.
        /// </summary>
        IIdent Get(int refId, bool throwOnError = false);
        IList GetIdentsOfNetwork(int networkRefId);

        void RemoveXRefLocation(int refId, int uid);

        IDisposable DisableMissingIdentCheck();
    }
}
