/*
 * Declares a statement-kind enum and a disposable adapter over a statement tree. Each adapter
 * gives its kind, text, condition and used operands. A caller walks the tree through NextSib,
 * FirstChild and Root. ReplaceCurrentStatement reports success as a bool.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

/// <summary>
/// The values are implicit and run upward from STAss = 0 in declaration order, so inserting or
/// reordering members shifts every later value.
/// </summary>
[PublicUse()]
public enum StatementTypeEnum
{
    STAss,
    STFOR,
    STWHI,
    STREP,
    STCON,
    STSub,
    STEXI,
    STRET,
    STCAS,
    STGOT,
    STIF,
    ROOT,
    LABEL,
    COMMENT,
    SubSTs,
    CASEELEM,
    ELIF,
    ELSE,
    UNDEF,
    STPRAGMA,
    STREGION,
    STGENERALPRAGMA,
    STMulAss,
    STPlAss
}

[PublicUse()]
public interface IFailsafeBrivobexStatementAdapter : IDisposable
{
    string DeepText { get; }

    string GetCondition { get; }

    /// <summary>
    /// If this property returns true, no can be excepted. 
    /// </summary>
    bool IsMunichModeActivated { get; }

    IList<IBrivobexOperandAdapter> UsedOperands { get; }

    StatementTypeEnum StatementType { get; }

    IFailsafeBrivobexStatementAdapter NextSib { get; }

    IFailsafeBrivobexStatementAdapter FirstChild { get; }

    IFailsafeBrivobexStatementAdapter Root { get; }

    bool ReplaceCurrentStatement(string newStatements);

    void AlwaysGenerateSimpleAccessesWithoutUserTag();
};
