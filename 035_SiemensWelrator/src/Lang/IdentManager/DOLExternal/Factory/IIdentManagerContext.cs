/*
 * Declares the read-only settings an ident manager works in: the context object and its block
 * logic, the provider guid, the context type, and flags for tag lookup, online state and unit
 * access.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IIdentManagerContext
    {
        /// <summary>
        /// Every member here is get-only, so the context cannot be changed through this interface.
        /// </summary>
        string ContextProviderGuid { get; }
        ICoreObject ContextObject { get; }
        IIECPLObject ContextBL { get; }
        bool UseAbsoluteLookup_ForTagAccess { get; }
        bool ContextObject_IsABlock { get; }
        bool IsOnlineOrTransient { get; }
        IdentManagerContextType ContextType { get; }
        bool EvaluateUnitAccess { get; }

    }
}
