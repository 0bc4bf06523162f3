/*
 * Writes an access operand as an "Access" XML element and reads one back into an AccessOpns under
 * the V14SP1 schema rules. Export checks its arguments and hands the object and its Language to
 * ExportV14SP1, which writes the attributes, at most one content child chosen by a fixed priority,
 * and then the comments, reference and predefined variable. Import reads the attributes of the
 * current element, raises the nesting counter and loops over the child elements. It passes each
 * one to ImportAccessItemsV14Sp1, which fills one part of the AccessOpns and sets the matching
 * Is...Defined flag, and returns whether the reader already sits past that element.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  using System;
  using System.Collections.Generic;
  using System.Xml;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

  /// <summary>
  /// OtherLanguageAccessLogicV14SP1 class
  /// </summary>
  /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.ICalculateInterface" />
  internal class OtherLanguageAccessLogicV14SP1 : ICalculateInterface
  {
    /// <summary>
    /// The language argument steers the FUP, KopFup and BRIVOBEX cases below, and it is pushed into
    /// CallInfo and Instruction before those children export.
    /// </summary>
    private static void ExportV14SP1(
      XmlWriter writer,
      CompileUnitExportFlags flags,
      AccessOpns accessOpns,
      ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED)
    {
      if (accessOpns == null)
        throw new ArgumentNullException("accessOpns");
      if (writer == null)
        throw new ArgumentNullException(nameof (writer));
      writer.WriteStartElement("Access");
      ConstantKindEOM kind = ConstantKindEOM.Normal;
      if (accessOpns.IsConstantDefined)
        OpnsOperandScopeMapper.TryGetConstantKindEOM(((AttributesOpns) accessOpns.Attributes).Scope, out kind);
      // For FUP the UId flag is cleared on the passed object itself before its attributes are
      // written, and nothing here sets it back, so the instance keeps an undefined UId after
      // export.
      if (language == ProgrammingLanguage.FUP)
        accessOpns.Attributes.IsUIdDefined = false;
      accessOpns.Attributes.Export(writer, flags);
      // The NumBLs integer attribute is written only when all three hold: it is defined,
      // WithReadOnly accepts the flags, and IsKopFup does not accept the language.
      if (accessOpns.IsNumBLsIntegerAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags) && !OpnsStaticHelper2.IsKopFup(language))
        AttributeTagHandlerOpns<int>.Export(writer, flags, accessOpns.NumBLsIntegerAttribute);
      // Only the first defined content kind in this chain is written, in the order label,
      // constant, call info, instruction, indirect, statusword, symbol, address, data type; for
      // example, an access with both a symbol and an address defined exports only the symbol.
      if (accessOpns.IsLabelDefined)
        accessOpns.Label.Export(writer, flags);
      else if (accessOpns.IsConstantDefined)
      {
        ConstantOpns.Export(writer, flags, accessOpns.Constant);
      }
      else if (accessOpns.IsCallInfoDefined)
      {
        // The child takes the access's language before exporting and keeps it afterwards.
        accessOpns.CallInfo.Language = language;
        accessOpns.CallInfo.Export(writer, flags);
      }
      else if (accessOpns.IsInstructionDefined)
      {
        accessOpns.Instruction.Language = language;
        accessOpns.Instruction.Export(writer, flags);
      }
      else if (accessOpns.IsIndirectDefined)
      {
        IndirectOpns.Export(writer, flags, accessOpns.Indirect, language);
      }
      else if (accessOpns.IsStatuswordDefined)
      {
        StatuswordOpns.Export(writer, flags, accessOpns.Statusword, language);
      }
      else if (accessOpns.IsSymbolDefined)
      {
        // The symbol's own type is saved so the swap below can be undone; the lambda handed to
        // OnDispose.Invoke writes it back when the using block is left, also when Export throws.
        string origType = accessOpns.Symbol.SymbolTInstanceT.Attributes.Type;
        using (OnDispose.Invoke((Action) (() => accessOpns.Symbol.SymbolTInstanceT.Attributes.Type = origType)))
        {
          // BRIVOBEX keeps the symbol's own type.
          if (language != ProgrammingLanguage.BRIVOBEX)
            accessOpns.Symbol.SymbolTInstanceT.Attributes.Type = accessOpns.ChildType;
          accessOpns.Symbol.Export(writer, flags);
        }
      }
      else if (accessOpns.IsAddressDefined)
      {
        ((AddressAttributesOpns) accessOpns.Address.Attributes).Type = accessOpns.ChildType;
        // Unlike the symbol branch, the address's type was replaced with ChildType just above and
        // is not put back, so the AccessOpns keeps the changed type after export.
        accessOpns.Address.Export(writer, flags);
      }
      else if (accessOpns.IsDataTypeOpnsDefined)
        accessOpns.DataType.Export(writer, flags);
      // Comments, reference and predefined variable are written after the chosen content child,
      // independently of it and of each other.
      if (accessOpns.IsCommentListDefined)
        CommentGOpns.Export(writer, flags, accessOpns.CommentList, language);
      if (accessOpns.IsReferenceDefined)
        ReferenceOpns.Export(writer, flags, accessOpns.Reference, language);
      if (accessOpns.IsPredefinedVariableDefined)
        accessOpns.PredefinedVariable.Export(writer, flags);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Exports the specified option.
    /// </summary>
    /// <param name="opns">The option.</param>
    /// <param name="xmlWriter">The XML writer.</param>
    /// <param name="flags">The flags.</param>
    /// <exception cref="ArgumentNullException">opns</exception>
    /// <exception cref="ArgumentException">opns is not AccessOpns;opns</exception>
    /// <exception cref="ArgumentNullException">xmlWriter</exception>
    public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      if (opns == null)
        throw new ArgumentNullException(nameof (opns));
      if (!(opns is AccessOpns))
        throw new ArgumentException("opns is not AccessOpns", nameof (opns));
      if (xmlWriter == null)
        throw new ArgumentNullException(nameof (xmlWriter));
      // The object's own Language drives the export; Import sets it, so a round trip reuses the
      // language that was read in.
      OtherLanguageAccessLogicV14SP1.ExportV14SP1(xmlWriter, flags, (AccessOpns) opns, opns.Language);
    }

    /// <summary>
    /// Imports the access items v14 sp1.
    /// </summary>
    /// <param name="access">The access.</param>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="accessCount">The access count.</param>
    /// <param name="isSupported">if set to <c>true</c> [is supported].</param>
    /// <param name="language">The language.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    /// <returns></returns>
    /// <exception cref="Siemens.Automation.CommonServices.UserException">
    /// </exception>
    protected static bool ImportAccessItemsV14Sp1(
      AccessOpns access,
      XmlReader xmlReader,
      int accessCount,
      out bool isSupported,
      ProgrammingLanguage language,
      string parentUId)
    {
      // Handles the element the reader stands on and returns true only when it has already moved
      // the reader past that element with Skip; branches that hand the outer reader straight to a
      // child parser return false, so the caller's loop calls Read next. Each recognised name sets
      // isSupported to true, and an unknown name throws in the default branch, so the V15 import
      // can rely on this method to reject what neither dispatcher knows.
      bool readerMoved = false;
      switch (xmlReader.Name)
      {
        case "IntegerAttribute":
          // The imported attribute is checked against the name NumBLs, with parentUId for the
          // error; a null result leaves the defined flag unset.
          access.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);
          if (access.NumBLsIntegerAttribute != null)
          {
            access.NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
            access.IsNumBLsIntegerAttributeDefined = true;
          }
          isSupported = true;
          break;
        case "Label":
          // V15 label logic is the default, and V14SP1 logic is chosen only when IsSchemaVersionV1
          // holds for the element; the same choice is made below for call infos, instructions and
          // symbols outside BRIVOBEX.
          ICalculateInterface sender1 = (ICalculateInterface) new OtherLanguageLabelLogicV15();
          if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
            sender1 = (ICalculateInterface) new OtherLanguageLabelLogicV14SP1();
          access.Label = new LabelOpns(sender1, xmlReader, language, parentUId);
          access.IsLabelDefined = true;
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "Constant":
          // The subtree reader confines the child parser to this element, and Skip on the outer
          // reader then jumps to the node after it, which is why readerMoved is set; the same
          // pattern repeats for call info, instruction, indirect, expression and symbol.
          XmlReader xmlReader1 = xmlReader.ReadSubtree();
          xmlReader1.MoveToContent();
          access.Constant = new ConstantOpns(xmlReader1, language, parentUId);
          access.IsConstantDefined = true;
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "CallInfo":
          XmlReader xmlReader2 = xmlReader.ReadSubtree();
          xmlReader2.MoveToContent();
          ICalculateInterface sender2 = (ICalculateInterface) new OtherLanguageCallInfoLogicV15();
          if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
            sender2 = (ICalculateInterface) new OtherLanguageCallInfoLogicV14SP1();
          access.CallInfo = new CallInfoOpns(sender2, xmlReader2, language, parentUId);
          access.IsCallInfoDefined = true;
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "Instruction":
          XmlReader xmlReader3 = xmlReader.ReadSubtree();
          xmlReader3.MoveToContent();
          ICalculateInterface sender3 = (ICalculateInterface) new OtherLanguageInstructionLogicV15();
          if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
            sender3 = (ICalculateInterface) new OtherLanguageInstructionLogicV14SP1();
          // The accessCount passed on is already one higher than the value this access was
          // imported with, so nested instructions, indirects, expressions, symbols and references
          // see the raised count.
          access.Instruction = new InstructionOpns(sender3, xmlReader3, language, parentUId, (object) accessCount);
          access.IsInstructionDefined = true;
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "Indirect":
          XmlReader xmlReader4 = xmlReader.ReadSubtree();
          xmlReader4.MoveToContent();
          access.Indirect = IndirectOpns.Import(xmlReader4, parentUId, accessCount, language);
          access.IsIndirectDefined = true;
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "Statusword":
          // Statusword, Address and the comment kinds read from the outer reader directly and
          // leave readerMoved false, so the caller's next Read advances from wherever those
          // parsers left the reader.
          access.Statusword = StatuswordOpns.Import(xmlReader, parentUId);
          access.IsStatuswordDefined = true;
          isSupported = true;
          break;
        case "Expression":
          XmlReader xmlReader5 = xmlReader.ReadSubtree();
          xmlReader5.MoveToContent();
          access.Expression = ExpressionOpns.Import(xmlReader5, parentUId, accessCount, language);
          access.IsExpressionDefined = true;
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "Symbol":
          XmlReader xmlReader6 = xmlReader.ReadSubtree();
          xmlReader6.MoveToContent();
          if (language == ProgrammingLanguage.BRIVOBEX)
          {
            // BRIVOBEX symbols use BRIVOBEXSymbolLogic regardless of schema version and get no
            // accessCount.
            access.Symbol = new SymbolOpns((ICalculateInterface) new BRIVOBEXSymbolLogic(), xmlReader6, language, parentUId);
            access.IsSymbolDefined = true;
          }
          else
          {
            ICalculateInterface sender4 = (ICalculateInterface) new SymbolLogicV15();
            if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
              sender4 = (ICalculateInterface) new SymbolLogicV14SP1();
            access.Symbol = new SymbolOpns(sender4, xmlReader6, language, parentUId, (object) accessCount);
            access.IsSymbolDefined = true;
            // The absolute offset is copied up from the symbol only outside BRIVOBEX.
            access.AbsoluteOffset = access.Symbol.SymbolTInstanceT.AbsoluteOffset;
            access.IsAbsoluteOffsetDefined = access.Symbol.SymbolTInstanceT.IsAbsoluteOffsetDefined;
          }
          xmlReader.Skip();
          readerMoved = true;
          isSupported = true;
          break;
        case "Address":
          access.Address = new AddressOpns(xmlReader, language, parentUId);
          access.IsAddressDefined = true;
          isSupported = true;
          break;
        case "Blank":
        case "Comment":
        case "LineComment":
        case "NewLine":
          CommentGOpns commentGopns = CommentGOpns.Import(xmlReader, parentUId, language);
          // The list is created on the first comment-like element and each later one is appended,
          // so Blank, Comment, LineComment and NewLine items share one list in document order.
          if (!access.IsCommentListDefined)
          {
            access.IsCommentListDefined = true;
            access.CommentList = new List<CommentGOpns>();
          }
          access.CommentList.Add(commentGopns);
          isSupported = true;
          break;
        default:
          // Any name not listed, for example a Reference or DataType element under the V14SP1
          // import, throws here with the element name and the current parent UId.
          throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[2]
          {
            (MultilingualText) xmlReader.Name,
            (MultilingualText) parentUId
          });
      }
      if (!isSupported)
        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[2]
        {
          (MultilingualText) xmlReader.Name,
          (MultilingualText) parentUId
        });
      return readerMoved;
    }

    /// <summary>
    /// Fills the AccessOpns from the current element: its attributes first, then every child
    /// element until Read returns false, so given a subtree reader it stops at the end of this
    /// Access element.
    /// </summary>
    private static void ImportV14SP1(
      AccessOpns access,
      XmlReader xmlReader,
      string parentUId,
      int accessCount,
      ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED)
    {
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      // BRIVOBEX access import is rejected outright.
      if (language == ProgrammingLanguage.BRIVOBEX)
        throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
      access.Attributes = (GeneralAttributesOpns) new AttributesOpns(xmlReader, parentUId);
      access.Language = language;
      access.AccessCount = accessCount;
      // A defined UId replaces the parent id passed to children and used in error messages, so a
      // faulty child is reported against this access rather than its container.
      if (access.Attributes.IsUIdDefined)
        parentUId = access.Attributes.UId.ToString();
      // A predefined variable scope is allowed only for BRIVOBEX, and BRIVOBEX was already rejected above,
      // so that scope always fails here.
      if (((AttributesOpns) access.Attributes).Scope == OpnsOperandScope.PredefinedVariable && access.Language != ProgrammingLanguage.BRIVOBEX)
        throw new UserException("FeedbackOpenness", "Opns_Fbk_WrongScopeConstellation", new MultilingualText[3]
        {
          (MultilingualText) ((AttributesOpns) access.Attributes).Scope.ToString(),
          (MultilingualText) "Access",
          (MultilingualText) parentUId
        });
      // The counter saturates: a count of 3 becomes 4 for the children, while int.MaxValue stays
      // int.MaxValue instead of wrapping to a negative value.
      if (accessCount < int.MaxValue)
        ++accessCount;
      bool readerMoved = false;
      // When the previous item already moved the reader, readerMoved is true and Read is skipped, so the
      // sibling it landed on is not jumped over.
      while (readerMoved || xmlReader.Read())
      {
        readerMoved = false;
        // Text, whitespace and end-tag nodes are ignored; isSupported is discarded because the
        // dispatcher throws on unknown names itself.
        if (xmlReader.NodeType == XmlNodeType.Element)
          readerMoved = ImportAccessItemsV14Sp1(access, xmlReader, accessCount, out bool _, language, parentUId);
      }
    }

    /// <summary>
    /// Imports the specified option.
    /// </summary>
    /// <param name="opns">The option.</param>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="language">The language.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    /// <param name="extraParams">The extra parameters.</param>
    /// <exception cref="ArgumentNullException">opns</exception>
    /// <exception cref="ArgumentException">opns parameter must be AccessOpns;opns</exception>
    /// <exception cref="ArgumentNullException">xmlReader</exception>
    /// <exception cref="ArgumentNullException">parentUId</exception>
    public virtual void Import(
      IOpnsClass opns,
      XmlReader xmlReader,
      ProgrammingLanguage language,
      string parentUId,
      object extraParams)
    {
      if (opns == null)
        throw new ArgumentNullException(nameof (opns));
      if (!(opns is AccessOpns))
        throw new ArgumentException("opns parameter must be AccessOpns", nameof (opns));
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      if (parentUId == null)
        throw new ArgumentNullException(nameof (parentUId));
      // extraParams carries the incoming access count only when it is a boxed int; null or any
      // other value starts the count at 0.
      int accessCount = 0;
      if (extraParams != null && extraParams is int)
        accessCount = (int) extraParams;
      opns.Language = language;
      OtherLanguageAccessLogicV14SP1.ImportV14SP1((AccessOpns) opns, xmlReader, parentUId, accessCount, language);
    }
  }
}
