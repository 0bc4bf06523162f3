/*
 * Declares a disposable parser that turns user strings into constants, debug values and addresses.
 * Each parse method returns a bool and gives its result and an IMessageCell error through out
 * parameters. The overloads differ in their result type and in whether a format and an operand
 * type are passed.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface IDebugSyntaxCheck : IDisposable
{
    bool ParseValue(string modifyValue, out IConstant valueIdent, out IMessageCell error);

    /// <param name="modifyValue">A string expression representing a Constant.</param>
    bool ParseValue(string modifyValue, Format format, TypeClass operandType, out IConstant valueIdent,
        out IMessageCell error);

    /// <summary>
    /// The two ParseAddress overloads differ only in their out type, either a debug data address or
    /// a storage.
    /// </summary>
    bool ParseAddress(string dataAddress, out IDebugDataAddress debugDataAddress, out IMessageCell error);

    bool ParseValue(string modifyValue, out IDebugValue debugValue, out IMessageCell error);

    bool ParseValue(string modifyValue, Format format, TypeClass operandType, out IDebugValue debugValue,
        out IMessageCell error);

    void ReleaseIdent(IIdent ident);


    bool ParseAddress(string dataAddress, out IStorage addressIdent, out IMessageCell error);
};
