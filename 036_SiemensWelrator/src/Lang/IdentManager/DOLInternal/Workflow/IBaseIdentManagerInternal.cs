#region Using directives
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.Basics;

#endregion
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

/// <summary>
/// Interface for use by FW coders, refIdent clients and IL internal
/// </summary>
public interface IBaseIdentManagerInternal : IBaseIdentManager, ILStackHandling
{
    /// <summary> 
    /// Check existence of online parent.
    /// </summary>
    [ReaderMode_ReadAllowed]
    bool HasOnlineParent { get; }

    /// <summary>
    /// The CoreObject which was initially specified in an external entry method.
    /// </summary>
    [ReaderMode_ReadAllowed]
    ICoreObject Target { get; }

    /// <summary>
    /// The working context of the concrete project.
    /// </summary>
    [ReaderMode_ReadAllowed]
    IWorkingContext WorkingContext { get; }

    /// <summary>
    /// Check munich mode flag.
    /// </summary>
    [ReaderMode_ReadAllowed]
    bool MunichMode { get; set; }

    /// <summary>
    /// Get ident display string provider.
    /// </summary>
    [ReaderMode_ReadAllowed]
    IIdentDisplayStringProvider IdentDisplayStringProvider { get; }

    /// <summary>
    /// Get ident display string provider factory.
    /// </summary>
    [ReaderMode_ReadAllowed]
    IIdentDisplayStringProviderFactory IdentDisplayStringProviderFactory { get; }

    /// <summary>
    /// Dispose function.
    /// </summary>
    [ReaderMode_CallAllowed]
    void Dispose();

    /// <summary>
    /// This function provides the possibility to enable or disable certain behaviour of IdentManager at call site.
    /// Some preconditions need to be considered when using this method.
    /// The usage of the extraOptions is a CallSite decision.
    /// You must call supend with the reference to the started Option. Normal() will reset all options.
    /// ### This method is not allowed for public use! Only for Use in the Lang component!!! ###
    /// </summary>
    /// <param name="options"> What has to be done.</param>    
    /// <returns>return a handle that must be used to reactivate the original state of the ITmpIdentManager instance i.e. the started options.</returns>
    [ReaderMode_CallAllowed]
    IDisposable UseOption(IdentManagerOptions options);
}

/// <summary>
/// Interface for use by LStack, OnlineSupport and IL internal
/// In addition to authorizations of IBaseIdentManagerInternal
/// </summary>
public interface ICompileIdentManagerInternalBase
{
    /// <summary>
    /// Add Info Manager of block to get add info.
    /// </summary>
    [ReaderMode_NoAllowed]
    IAddInfoManager AddInfoManager { get; }

    /// <summary>
    /// Check Compile procedure if compile flag is set.
    /// </summary>
    [ReaderMode_ReadAllowed]
    bool InsideCompileProcedures { get; }

    /// <summary> 
    /// Get the native ident for a specific memory location
    /// </summary>        
    [ReaderMode_NoAllowed]
    INativeIdent GetNativeIdent(Location location, OperandScope scope, int number);

    /// <summary>
    /// To be called from Lang.Compiler during the pre-compile phase. This method will walk the block ident by ident and call their PreCompile methods.
    /// </summary>
    /// <returns>True if all procedures were done successfully.</returns>
    [ReaderMode_NoAllowed]
    bool DoPreCompileProcedures();

    /// <summary>
    /// To be called from PLUS codegenerator! This method will walk the block ident by ident and call their PreExpand methods.
    /// </summary>
    /// <returns>True if all procedures were done successfully.</returns>
    [ReaderMode_NoAllowed]
    bool DoPreExpandProcedures();

    /// <summary>
    /// To be called from LANG.Compiler during the post-compile phase. This method will walk the block ident by ident and call their PostCompile methods.
    /// </summary>
    /// <returns>True if all procedures were done successfully.</returns>
    [ReaderMode_NoAllowed]
    bool DoPostCompileProcedures();

    /// <summary>
    /// Gets the list of statistics of callees called during plus code generation process.
    /// </summary>
    /// <returns>The list of statistics of callees called during plus code generation process</returns>
    [ReaderMode_CallAllowed]
    IEnumerable<IIdent> GetCalleeListForPlusExpand();

    /// <summary>
    /// Retrieves a FC signature index I-Table / Data-Header from IdentManager.
    /// </summary>
    /// <param name="signatureIdent">The signature ident to generate tables for</param>
    /// <returns>The signature index into I-Table or Data-Header</returns>
    [ReaderMode_NoAllowed]
    int GetSignatureIndex(IIdent signatureIdent);
}
