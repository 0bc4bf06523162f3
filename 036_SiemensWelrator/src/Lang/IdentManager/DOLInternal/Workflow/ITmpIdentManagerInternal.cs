#region Using directives

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
#endregion
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

/// <summary>
/// Interface for use by FW coders, refIdent clients and IL internal.
/// In addition to authorizations of IBaseIdentManager
/// </summary>
public interface ITmpIdentManagerInternal : IBaseIdentManagerInternal, ITmpIdentManager
{
    /// <summary>
    /// IdentFactory for temporary ident manager
    /// </summary>
    [ReaderMode_NoAllowed]
    ITmpIdentFactoryInternal IdentFactory { get; }

    /// <summary> 
    /// Get the IdentManager reference for a given identifer name in the given scope.
    /// </summary>
    /// <param name="identName">Ident name to look for.</param>
    /// <param name="scope">Search scope.</param>
    /// <param name="decorateName">Specifies whether symbols are decorated (using quotes and underscores).</param>
    /// <returns>RefId if ident was found - return -1 if it was not found. </returns>
    [ReaderMode_CallAllowed]
    int FindIdentByName(string identName, OperandScope scope, bool decorateName);
}
