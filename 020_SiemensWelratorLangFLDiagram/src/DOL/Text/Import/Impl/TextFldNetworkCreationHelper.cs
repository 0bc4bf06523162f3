/*
 * Helps build a function-diagram network from parsed text. It hands out element UIDs from the net,
 * resolves operand software types and constant init values through PLC and language services, and
 * maps parser enums to their block-logic counterparts. It also looks up multilingual comment texts
 * by id and turns them into a culture-keyed dictionary, raising a document exception for an
 * unknown id or language name. The class holds no state, so all callers share one instance and may
 * call it in any order; only the net's UID counter moves between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.DOLInternal.Exception;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Interface.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Elementary.TypeRelation;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
  internal class TextFldNetworkCreationHelper
  {
    public const string c_ElementMlc = "S7_MLC";

    /// <summary>
    /// The singleton instance
    /// </summary>
    public static TextFldNetworkCreationHelper Instance { get; } = new TextFldNetworkCreationHelper();

    /// <summary>
    /// Private, so the static Instance is the only object; construction does nothing.
    /// </summary>
    private TextFldNetworkCreationHelper()
    {
    }

    /// <summary>
    /// Each call uses up the net's next UID, so calling it twice for one element gives two
    /// different ids; WiresCreator takes its wire ids from here too.
    /// </summary>
    public int GetUId(IFLDNet fldNet)
    {
      return fldNet.NextUID();
    }

    public ISplSwType GetStringToOperandSoftwareTypeConverter(string type, ICompileUnit compileUnit)
    {
      // Assumes the compile unit's parent is an ITargetInfoProvider; any other parent makes this
      // cast throw InvalidCastException.
      var plc = ((ITargetInfoProvider) compileUnit.Parent).PLC;
      var blockLogicExtraction = plc.Services.Get<IBlockLogicExtractionInterface>();
      var converter = blockLogicExtraction.CreateOperandTypeStringConverter(plc);
      // Returns null when no converter is created for the PLC, rather than throwing.
      return converter?.GetOperandSoftwareType(type);
    }

    public IInitInfo GetConstantInitInfo(ICompileUnit compileUnit, string value)
    {
      // Only languages that GetSyntaxCheck recognises give a syntax check; for any other language
      // this returns null and no init info is built.
      var syntaxCheck = GetSyntaxCheck(compileUnit.Parent, compileUnit.ProgrammingLanguage);

      if (syntaxCheck == null)
      {
        return null;
      }

      // The value is first parsed as an operand to get its type class, then InitValue runs with
      // that class; text that does not parse as a constant passes TypeClass.None.
      var type = GetConstantType(syntaxCheck, value);

      syntaxCheck.InitValue(value, type, out var initInfo, false);

      return initInfo;
    }

    private TypeClass GetConstantType(ISyntaxCheck syntaxCheck, string value)
    {
      // The 'as' cast gives null both when the operand is not a constant and when Operand returns
      // null, so both cases give None.
      var constant = syntaxCheck.Operand(value) as IConstant;
      if (constant == null)
      {
        return TypeClass.None;
      }

      return constant.Type.TypeClass;
    }

    public Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section GetSection(Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects.Section section)
    {
      // Only Input and InOut have counterparts; every other parser section maps to Unknown.
      switch (section)
      {
        case Lang.FLD.Text.DOLInternal.Parser.DomainObjects.Section.Input:
          return Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input;
        case Lang.FLD.Text.DOLInternal.Parser.DomainObjects.Section.InOut:
          return Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut;
        default:
          return Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Unknown;
      }
    }

    public OperandScope GetTiaOperandScope(Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope operandScope)
    {
      // RedundantIO is mapped here, but GetTextLadOperandScope maps ScopeRedundantIO back to None,
      // so that value does not survive a round trip.
      switch (operandScope)
      {
        case Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope.Local:
          return OperandScope.ScopeLocal;
        case Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope.Global:
          return OperandScope.ScopeGlobal;
        case Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope.RedundantIO:
          return OperandScope.ScopeRedundantIO;
        default:
          return OperandScope.ScopeNone;
      }
    }

    public DerefFlags GetTiaDerefFlag(DeRefFlag deRefFlag)
    {
      // Any value other than NoDeRef and DeRef falls back to DerefFlags.None.
      switch (deRefFlag)
      {
        case Siemens.Welrator.PlcLanguages.BlockLogic.DeRefFlag.NoDeRef:
          return DerefFlags.NoDeref;
        case Siemens.Welrator.PlcLanguages.BlockLogic.DeRefFlag.DeRef:
          return DerefFlags.Deref;
        default:
          return DerefFlags.None;
      }
    }

    public Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope GetTextLadOperandScope(OperandScope operandScope)
    {
      switch (operandScope)
      {
        case OperandScope.ScopeLocal:
          return Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope.Local;
        case OperandScope.ScopeGlobal:
          return Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope.Global;
        default:
          return Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope.None;
      }
    }

    /// <summary>
    /// Returns an empty dictionary without throwing when the text set is null or the id is null or
    /// empty. Otherwise only the first entry whose Id equals commentId is used, compared ordinally
    /// and case-sensitively. An id with no entry throws MlcIdNotFoundInResourceFileMessage.
    /// </summary>
    public Dictionary<CultureInfo, string> GetResourceString(string commentId, MultiLingualTexts multiLingualText)
    {
      var multiLingualComment = new Dictionary<CultureInfo, string>();
      var isFound = false;

      if (multiLingualText != null
          && !string.IsNullOrEmpty(commentId))
      {
        foreach (var multiLingualTextData in multiLingualText.MultiLingualTextList)
        {
          var id = multiLingualTextData.Id;
          if (string.IsNullOrEmpty(id) || (!id.Equals(commentId)))
          {
            continue;
          }

          isFound = true;
          // An entry that holds only the id key or null keys still counts as found and yields an
          // empty dictionary.
          foreach (var transtion in multiLingualTextData.Translations)
          {
            var lang = transtion.Key;

            // default data has a key named "id". So no need to print it
            if (lang == null || lang == "id")
            {
              continue;
            }

            var comment = transtion.Value;

            // An unknown language name reaches the custom exception below.
            if (System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures).Any(c => string.Equals(c.Name, lang, StringComparison.OrdinalIgnoreCase)))
            {
              // The culture is rebuilt from its LCID through GetCultureInfo, so the key is the
              // cached read-only culture for that id. A repeated name, or names differing only in
              // case such as de-DE and de-de, resolve to the same culture and make Add throw
              // ArgumentException.
              CultureInfo ci = CultureInfo.GetCultureInfo(new CultureInfo(lang).LCID);
              multiLingualComment.Add(ci, comment);
            }
            else
            {
              throw new TextLadDocumentException(
                "CultureInfoNotFoundForTheProvidedLangMessage",
                new List<string>() {lang});
            }
          }

          // Stops at the first matching id, so later entries with the same id are ignored.
          break;
        }
        if (!isFound)
        {
          throw new TextLadDocumentException("MlcIdNotFoundInResourceFileMessage", new List<string>() {commentId});
        }
      }

      return multiLingualComment;
    }

    /// <summary>
    /// Seven languages share the FLG compile syntax check. For any other language the type stays
    /// null and the method returns null without asking the parent.
    /// </summary>
    private ISyntaxCheck GetSyntaxCheck(IBlock parent, ProgrammingLanguage language)
    {
      Type syntaxCheckType = null;

      switch (language)
      {
        case ProgrammingLanguage.FBD:
        case ProgrammingLanguage.FBD_CP:
        case ProgrammingLanguage.BRIVOBEX:
        case ProgrammingLanguage.BRIVOBEX_CP:
        case ProgrammingLanguage.LAD_IEC:
        case ProgrammingLanguage.FBD_IEC:
        case ProgrammingLanguage.F_LAD:
          syntaxCheckType = typeof(IFLGCompileSyntaxCheck);
          break;
      }

      ISyntaxCheck syntaxCheck = null;
      if (syntaxCheckType != null)
      {
        // Assumes the parent block is an ILanguageServiceProvider. The service result is cast to
        // ISyntaxCheck, so a service of another type throws InvalidCastException.
        syntaxCheck = (ISyntaxCheck) ((ILanguageServiceProvider) parent).GetLanguageService(syntaxCheckType);
      }

      return syntaxCheck;
    }

  }
}
