/*
 * Declares one method that takes new statement text for the current root statements and returns
 * nothing.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

[PublicUse()]
public interface IFCodedBrivobexStatementReplacer
{
    void ReplaceOrUpdateCurrentBrivobexRootStatementsWith(string newStatements);
}
