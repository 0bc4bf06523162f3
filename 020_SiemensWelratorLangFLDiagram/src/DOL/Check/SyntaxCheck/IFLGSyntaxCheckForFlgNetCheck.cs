/*
 * Exposes the syntax-check services and target facts that the net check uses: the syntax checker,
 * the PLC object and working context, the types available on the target, and helpers for text
 * highlighting, type filtering, help lookup and parser creation.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  internal interface IFLGSyntaxCheckForFlgNetCheck
  {
    ISyntaxCheckInternal SyntaxCheck { get; }

    IIECPLObject IECPLObject { get; }

    IWorkingContext WorkingContext { get; }

    IList<string> TypesOnTarget { get; }

    int MaxOperandForJL { get; }

    bool FullLRealSupport { get; }

    CharacterRange VariableIndexHighlight(string inputText, string findText, List<CharacterRange> highlightList);

    bool IsTypeOnCPUSupported(string type);

    bool FindHelpId(List<ErrorInfo> errorInfoList, BlockLogicError feedbackNumber);

    ISplSwType[] GetTypesForVariantCompare(IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray);

    /// <summary>
    /// uidProvider is optional, and callers that omit it pass null.
    /// </summary>
    IParserInternal GetParser(ICompileUnit compileUnit, Mnemonic mnemonic, IUIdProvider uidProvider = null);

    Mnemonic GetCurrentMnemonic();
  }
}
