/*
 * Represents one instruction call node and converts it between Openness XML, the STL call-info
 * data model and the BRIVOBEX openness node tree. XML import and export are passed to a strategy
 * object held in calculateStrategy. The STL data is read by the Fill overload that takes
 * ISTLCallInfoDataEOM, and Create turns the object back into ident data. The BRIVOBEX Fill
 * overload walks a node's children into StructuredItems. Each optional member is paired with an
 * Is...Defined flag, and the static Export and Create decide by that flag, not by null. Create
 * also threads a running ActPosition and a comment list through the shared CreateParameters, so
 * its steps run in a fixed order: comments before the token, the instance slot, the token, then
 * comments after the token.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  /// <summary>
  /// Optional members come in pairs of a value and an Is...Defined flag, and the flag is what the
  /// static Export and Create look at. Code that sets a member must also set its flag, or the
  /// member is silently skipped.
  /// </summary>
  public class InstructionOpns : StructuredOpnsClass, IInstructionCallInfo
  {
    // @MemberTemplate.Declaration.items[]@
    public IList<CommentGOpns> CommentListBeforeToken { get; set; }

    /// <summary>
    /// The STL Fill sets this flag, together with the list, only when at least one comment was
    /// found before the comma.
    /// </summary>
    public bool IsCommentListBeforeTokenDefined { get; set; }

    /// <summary>
    /// When the STL Fill creates it, the token is always a comma, and Create rejects any other text
    /// with a user error.
    /// </summary>
    public TokenOpns Token { get; set; }

    public bool IsTokenDefined { get; set; }

    public IList<CommentGOpns> CommentListAfterToken { get; set; }

    public bool IsCommentListAfterTokenDefined { get; set; }

    /// <summary>
    /// The STL Fill fills this list from the instruction data's template variables, one entry per
    /// variable, in order.
    /// </summary>
    public IList<TemplateValueOpns> TemplateValueList { get; set; }

    public bool IsTemplateValueListDefined { get; set; }

    /// <summary>
    /// The instance is used to resolve the callee when no name is defined, and ToString shows it
    /// when no name is set.
    /// </summary>
    public InstanceOpns Instance { get; set; }

    public bool IsInstanceDefined { get; set; }

    /// <summary>
    /// Create checks each entry and refuses ones that carry Section, TemplateReference or Type
    /// attributes.
    /// </summary>
    public IList<ParameterOpns> ParameterList { get; set; }

    public bool IsParameterListDefined { get; set; }

    // @end@

    // @Method.CopyConstructor.CommentExample@
    public InstructionOpns() => Clear();

    /// <summary>
    /// Makes a deep copy: each list and nested object is rebuilt by cloning its elements, so edits
    /// to the copy don't reach the source, and a null list stays null through the ?. chain. The
    /// strategy is copied by reference, so both objects share the same instance.
    /// </summary>
    public InstructionOpns(InstructionOpns opns) : base(opns)
    {
      if (opns == null)
      {
        throw new System.ArgumentNullException(nameof(opns));
      }

      // @MemberTemplate.CopyConstructor.items[]@
      calculateStrategy = opns.calculateStrategy;
      // @end@

      // @MemberTemplate.CopyConstructor.CyclicStructuredClass[]@
      CommentListAfterToken = opns.CommentListAfterToken?.Select(c => (CommentGOpns)c.Clone())?.ToList();
      // @end@
      // @MemberTemplate.CopyConstructor.CyclicStructuredClass[]@
      CommentListBeforeToken = opns.CommentListBeforeToken?.Select(c => (CommentGOpns)c.Clone())?.ToList();
      // @end@
      // @MemberTemplate.CopyConstructor.CyclicStructuredClass[]@
      Instance = (InstanceOpns)opns.Instance?.Clone();
      // @end@
      // @MemberTemplate.CopyConstructor.SimpleMember[]@
      IsCommentListAfterTokenDefined = opns.IsCommentListAfterTokenDefined;
      // @end@
      // @MemberTemplate.CopyConstructor.SimpleMember[]@
      IsCommentListBeforeTokenDefined = opns.IsCommentListBeforeTokenDefined;
      // @end@
      // @MemberTemplate.CopyConstructor.SimpleMember[]@
      IsInstanceDefined = opns.IsInstanceDefined;
      // @end@
      // @MemberTemplate.CopyConstructor.SimpleMember[]@
      IsParameterListDefined = opns.IsParameterListDefined;
      // @end@
      // @MemberTemplate.CopyConstructor.SimpleMember[]@
      IsTemplateValueListDefined = opns.IsTemplateValueListDefined;
      // @end@
      // @MemberTemplate.CopyConstructor.SimpleMember[]@
      IsTokenDefined = opns.IsTokenDefined;
      // @end@
      // @MemberTemplate.CopyConstructor.CyclicClass[]@
      ParameterList = opns.ParameterList?.Select(c => (ParameterOpns)c.Clone())?.ToList();
      // @end@
      // @MemberTemplate.CopyConstructor.CyclicClass[]@
      TemplateValueList = opns.TemplateValueList?.Select(c => (TemplateValueOpns)c.Clone())?.ToList();
      // @end@
      // @MemberTemplate.CopyConstructor.CyclicStructuredClass[]@
      Token = (TokenOpns)opns.Token?.Clone();
      // @end@
    }

    // @end@

    // @Method.ConstructorStrategy.Example@
    public InstructionOpns(InstructionAttributesOpns attributes, List<IOpnsClass> structuredItems, 
      ICalculateInterface strategy, ProgrammingLanguage language )
    {
      // Stores the given lists without copying them and sets no Is...Defined flag. The content
      // therefore lives only in StructuredItems, which is how the BRIVOBEX Fill uses this
      // constructor.
      Attributes = attributes;
      StructuredItems = structuredItems;
      calculateStrategy = strategy;
      Language = language;
    }
    // @end@

    // @Method.ConstructorXmlReaderLanguageParentUidExtraParams.Example@
    public InstructionOpns(ICalculateInterface strategy, XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.KOP,
      string parentUId = "", object extraParams = null)
    {
      // The strategy must be assigned before Import, which throws when it is null. Language is
      // assigned again after Import returns, so the requested language stands even if the strategy
      // changed it.
      calculateStrategy = strategy;
      StructuredItems = new List<IOpnsClass>();
      Attributes = new InstructionAttributesOpns();
      Import(xmlReader, language, parentUId, extraParams);
      Language = language;
    }
    // @end@

    internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope,
      string parentUId, object extraParams = null)
    {
      // Collects the BRIVOBEX text into a fresh builder and returns it as one string.
      StringBuilder sb = new StringBuilder();
      ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId);
      return sb.ToString();
    }

    /// <summary>
    /// Appends to the caller's builder, so several nodes can add to one text; all of the work is
    /// done by BRIVOBEXInstructionLogic.
    /// </summary>
    internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport,
      OpnsOperandScope scope, string parentUId) => BRIVOBEXInstructionLogic.ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId);

    // @Method.FillBRIVOBEX.CommentExample@
    internal static InstructionOpns Fill(ISCLOpennessNode oNode, UIdProvider uIDProvider)
    {

      // The node is read as an instruction so its template value type can be checked.
      ISCLOpennessInstruction opnsInst = oNode as ISCLOpennessInstruction;
      InstructionOpns opns;
      // With a template value type, the name comes from the instruction data and a
      // TemplateValueOpns becomes the first structured item. Otherwise the node's text names the
      // instruction, and an empty name is used when that text is null.
      if (!string.IsNullOrEmpty(opnsInst.TemplateValueType))
      {
        InstructionAttributesOpns attr = new InstructionAttributesOpns(opnsInst.InstructionData.Name, uIDProvider.GetUId());
        opns = new InstructionOpns(attr, new List<IOpnsClass>(), new BRIVOBEXInstructionLogic(), ProgrammingLanguage.BRIVOBEX);
        TemplateValueOpns tvOpns = TemplateValueOpns.Fill(opnsInst, uIDProvider);
        opns.StructuredItems.Add(tvOpns);
      }
      else
      {
        InstructionAttributesOpns attr = new InstructionAttributesOpns(oNode.Text ?? string.Empty, uIDProvider.GetUId());
        opns = new InstructionOpns(attr, new List<IOpnsClass>(), new BRIVOBEXInstructionLogic(), ProgrammingLanguage.BRIVOBEX);
      }

      // @Code.FillBRIVOBEX.UIDProvider@
      if (oNode.FirstChild != null)
      {
        // Children are walked in sibling order, so StructuredItems keeps the source order of
        // comments, new lines, blanks, tokens and parameters. A child whose node type matches no
        // case adds nothing.
        for (ISCLOpennessNode child = oNode.FirstChild; child != null; child = child.NextSib)
        {
          switch (child.NodeType)
          {
            case BRIVOBEXOpennessNodeType.LineComment:
            case BRIVOBEXOpennessNodeType.LineCommentInserted:
              {
                LineCommentOpns lineCommentOpns = new LineCommentOpns(child, uIDProvider, ProgrammingLanguage.BRIVOBEX,
                  new BRIVOBEXLineCommentLogicV16());
                opns.StructuredItems.Add(lineCommentOpns);
                break;
              }
            case BRIVOBEXOpennessNodeType.CommentInserted:
              {
                CommentTOpns cOpns = new CommentTOpns(child, uIDProvider);
                CommentOpns commentOpns = new CommentOpns(cOpns, ProgrammingLanguage.BRIVOBEX, new BRIVOBEXCommentLogicV16());
                opns.StructuredItems.Add(commentOpns);
                break;
              }
            case BRIVOBEXOpennessNodeType.NewLine:
              {
                // The count of consecutive new lines is kept in the attributes, so one item stands
                // for the whole run.
                NewLineOpns newLineOpns = new NewLineOpns(new NewLineAttributesOpns(uIDProvider.GetUId(), child.NumLines));
                opns.StructuredItems.Add(newLineOpns);
                break;
              }
            case BRIVOBEXOpennessNodeType.Blank:
              {
                // As with new lines, one item holds the number of consecutive blanks.
                BlankOpns newBlankOpns = new BlankOpns(new BlankAttributesOpns(uIDProvider.GetUId(), child.NumBlanks));
                opns.StructuredItems.Add(newBlankOpns);
                break;
              }
            case BRIVOBEXOpennessNodeType.Token:
            case BRIVOBEXOpennessNodeType.Delimiter:
              {
                // Tokens and delimiters both become TokenOpns with the same block index, each
                // keeping the child's text.
                TokenOpns tOpns = TokenOpns.Fill(child.Text, NumBlCrIndex.BRIVOBEXBlk_INSTRUCTION_OPEN_PARENTHESIS, uIDProvider.GetUId());
                opns.StructuredItems.Add(tOpns);
                break;
              }
            case BRIVOBEXOpennessNodeType.Parameter:
              {
                ISCLOpennessParameter argData = child as ISCLOpennessParameter;
                // Both branches fill an empty shell through NamelessParameterOpns.Fill. The named
                // branch passes a ParameterOpns carrying the child's text as its name and casts
                // the result back.
                if (argData.Nameless)
                {
                  NamelessParameterOpns nlOpns = NamelessParameterOpns.Fill(child, uIDProvider, new NamelessParameterOpns(
                        new NamelessParameterAttributesOpns(uIDProvider.GetUId()), new List<IOpnsClass>(), ProgrammingLanguage.BRIVOBEX));
                  opns.StructuredItems.Add(nlOpns);
                }
                else
                {
                  ParameterOpns pOpns = (ParameterOpns)NamelessParameterOpns.Fill(child, uIDProvider,
                    new ParameterOpns(
                      new ParameterAttributesOpns(child.Text, argData.Informative, argData.Informative, uIDProvider.GetUId()),
                      new List<IOpnsClass>(), new BRIVOBEXParameterLogic(), ProgrammingLanguage.BRIVOBEX));
                  opns.StructuredItems.Add(pOpns);
                }
                break;
              }
          }
        }

        oNode = oNode.LastChild;
      }// @end@
      return opns;
    }
    // @end@

    public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.KOP,
      string parentUId = "", object extraParams = null)
    {
      // @Code.Import.InstructionStrategy@
      if (calculateStrategy == null)
      {
        // Import cannot proceed without a strategy, because all XML reading is done by it.
        throw new BlockLogicException("Instruction strategy is null");
      }
      // @end@

      const int BlockInterfaceUId = 0;
      // When no extra parameter is given, the strategy receives a boxed 0; any value the caller
      // supplies is passed on unchanged.
      extraParams ??= BlockInterfaceUId;

      // Language is set before the strategy is called, so the strategy sees the requested language
      // on this object.
      Language = language;
      calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams);
    }

    public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      // @Code.Export.InstructionStrategy@
      if (calculateStrategy == null)
      {
        // Export likewise needs a strategy, because all XML writing is done by it.
        throw new BlockLogicException("Instruction strategy is null");
      }
      // @end@

      calculateStrategy.Export(this, xmlWriter, flags);
    }

    /// <summary>
    /// Resets the object to the state of a new parameterless instance: KOP language, fresh
    /// attributes and items, the default strategy, and every optional member null with its flag
    /// false.
    /// </summary>
    public override void Clear()
    {
      Language = ProgrammingLanguage.KOP;

      Attributes = new InstructionAttributesOpns();

      StructuredItems = new List<IOpnsClass>();

      // @Code.Clear.InstructionDefaultStrategy@
      calculateStrategy = new OtherLanguageInstructionLogicV15();
      // @end@

      // @MemberTemplate.Clear.items[]@
      CommentListAfterToken = null;
      CommentListBeforeToken = null;
      Instance = null;
      IsCommentListAfterTokenDefined = false;
      IsCommentListBeforeTokenDefined = false;
      IsInstanceDefined = false;
      IsParameterListDefined = false;
      IsTemplateValueListDefined = false;
      IsTokenDefined = false;
      ParameterList = null;
      TemplateValueList = null;
      Token = null;
      // @end@
    }

    // @Method.Equals.InstructionOpns@
    // @Method.BaseEquals.CommentExample@
    // @CommentLocalization.Example@
    public override bool Equals(object obj, bool isImport)
    {
      // An object of another type, like null, reaches the false return.
      InstructionOpns objectToCompare = obj as InstructionOpns;
      if (objectToCompare == null)
      {
        return false;
      }

      // Starts from the base result and ANDs in each member, so every comparison runs even after
      // an earlier mismatch. Language is compared here as well, and isImport is passed on only to
      // Token and Instance.
      bool equal = base.Equals(obj, isImport);

      // @MemberTemplate.Equals.items[0]@
      equal &= OpnsStaticHelper2.AreObjectsEquals(CommentListAfterToken, objectToCompare.CommentListAfterToken);
      // @end@
      // @MemberTemplate.Equals.items[1]@
      equal &= OpnsStaticHelper2.AreObjectsEquals(CommentListBeforeToken, objectToCompare.CommentListBeforeToken);
      // @end@
      // @MemberTemplate.Equals.careFirst[]@
      equal &= IsCommentListAfterTokenDefined == objectToCompare.IsCommentListAfterTokenDefined;
      // @end@
      // @MemberTemplate.Equals.careFirst[]@
      equal &= IsCommentListBeforeTokenDefined == objectToCompare.IsCommentListBeforeTokenDefined;
      // @end@
      // @MemberTemplate.Equals.careFirst[]@
      equal &= IsParameterListDefined == objectToCompare.IsParameterListDefined;
      // @end@
      // @MemberTemplate.Equals.careFirst[]@
      equal &= IsTemplateValueListDefined == objectToCompare.IsTemplateValueListDefined;
      // @end@
      // @MemberTemplate.Equals.careFirst[]@
      equal &= Language == objectToCompare.Language;
      // @end@
      // @MemberTemplate.Equals.items[0]@
      equal &= OpnsStaticHelper2.AreObjectsEquals(ParameterList, objectToCompare.ParameterList);
      // @end@
      // @MemberTemplate.Equals.items[1]@
      equal &= OpnsStaticHelper2.AreObjectsEquals(TemplateValueList, objectToCompare.TemplateValueList);
      // @end@
      // @MemberTemplate.Equals.simpleMember[]@
      equal &= IsTokenDefined == objectToCompare.IsTokenDefined;

      // Token and Instance both use the same null handling: they are equal when both are null and
      // unequal when only one side has a value. When both are set, the other object's Equals
      // decides.
      if (objectToCompare.Token != null)
      {
        equal &= objectToCompare.Token.Equals(Token, isImport);
      }
      else if ((objectToCompare.Token == null) && (Token != null))
      {
        equal = false;
      }

      // @end@

      // @MemberTemplate.Equals.simpleMember[]@
      equal &= IsInstanceDefined == objectToCompare.IsInstanceDefined;

      // Same null handling as for Token, after the IsInstanceDefined flags have been compared.
      if (objectToCompare.Instance != null)
      {
        equal &= objectToCompare.Instance.Equals(Instance, isImport);
      }
      else if ((objectToCompare.Instance == null) && (Instance != null))
      {
        equal = false;
      }

      // @end@

      return equal;
    }

    // @end@

    public override object Clone()
    {
      // Uses the copy constructor, so the clone is deep except for the shared strategy.
      return new InstructionOpns(this);
    }

    public override string ToString()
    {
      // Picks the text by priority: the name if it is defined, then the instance, then the base
      // text. For example, an unnamed call that has an instance shows the instance's text.
      if (((InstructionAttributesOpns)Attributes).IsNameDefined)
      {
        return ((InstructionAttributesOpns)Attributes).Name;
      }

      if (IsInstanceDefined)
      {
        return Instance.ToString();
      }

      return base.ToString();
    }

    // @Method.Declaration.Export@
    public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, InstructionOpns instruction,
      ProgrammingLanguage language = ProgrammingLanguage.KOP)
    {
      // Writes one Instruction element with its children in a fixed order: attributes, comments
      // before the token, token, comments after the token, template values, instance, parameters.
      // Flags alone decide what is written, so a member must be assigned whenever its flag is
      // true.
      if (xmlWriter == null)
      {
        throw new System.ArgumentNullException(nameof(xmlWriter));
      }

      if (instruction == null)
      {
        throw new System.ArgumentNullException(nameof(instruction));
      }

      // @MemberTemplate.ExportMethodContent.attributes[]@
      xmlWriter.WriteStartElement("Instruction");
      // Attributes must be written directly after the start element, before any child element.
      InstructionAttributesOpns.Export(xmlWriter, (InstructionAttributesOpns)instruction.Attributes);
      // @end@

      if (instruction.IsCommentListBeforeTokenDefined)
      {
        // @CommentLocalization.Example@
        CommentGOpns.Export(xmlWriter, flags, instruction.CommentListBeforeToken, language);
      }

      // The token is written between the two comment lists, matching the order in which Fill reads
      // them.
      if (instruction.IsTokenDefined)
      {
        TokenOpns.Export(xmlWriter, flags, instruction.Token);
      }

      if (instruction.IsCommentListAfterTokenDefined)
      {
        // @CommentLocalization.Example@
        CommentGOpns.Export(xmlWriter, flags, instruction.CommentListAfterToken, language);
      }

      // @MemberTemplate.ExportMethodContent.repeated[]@
      if (instruction.IsTemplateValueListDefined)
      {
        // Template values are written one after another in list order, with no wrapper element.
        foreach (TemplateValueOpns element in instruction.TemplateValueList)
        {
          element.Export(xmlWriter, flags);
        }
      }

      // @end@

      // @MemberTemplate.ExportMethodContent.simple[]@
      if (instruction.IsInstanceDefined)
      {
        instruction.Instance.Export(xmlWriter, flags);
      }

      // @end@

      // @MemberTemplate.ExportMethodContent.repeated[]@
      if (instruction.IsParameterListDefined)
      {
        foreach (ParameterOpns element in instruction.ParameterList)
        {
          // Each parameter takes the instruction's Language before writing, so its output follows
          // the instruction rather than whatever it held before. The language argument reaches
          // only the comment lists.
          element.Language = instruction.Language;
          element.Export(xmlWriter, flags);
        }
      }

      // @end@

      xmlWriter.WriteEndElement();
    }
    // @end@

    // @Method.RuntimePreservationExample@
    internal static Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM Create(InstructionOpns instructionOpns, CreateParameters createParams,
      ProgrammingLanguage language = ProgrammingLanguage.KOP)
    {
      // Validates its inputs: the dependency parts, scope, uid and operation id must all be set.
      // For FBD an ActPosition is also required, because positions are counted on from it.
      if (instructionOpns == null)
      {
        throw new System.ArgumentNullException(nameof(instructionOpns));
      }

      if (createParams == null)
      {
        throw new System.ArgumentNullException(nameof(createParams));
      }

      if (createParams.Dependency == null)
      {
        throw new System.ArgumentException($"{nameof(createParams)}.Dependency == null", nameof(createParams));
      }

      if (createParams.Dependency.CompileUnit == null)
      {
        throw new System.ArgumentException($"{nameof(createParams)}.Dependency.CompileUnit == null", nameof(createParams));
      }

      if (createParams.Dependency.IdentManager == null)
      {
        throw new System.ArgumentException($"{nameof(createParams)}.Dependency.IdentManager == null", nameof(createParams));
      }

      if (createParams.Dependency.WorkingContext == null)
      {
        throw new System.ArgumentException($"{nameof(createParams)}.Dependency.WorkingContext == null", nameof(createParams));
      }

      if (!createParams.IsSetScope)
      {
        throw new System.ArgumentException("Scope should be set.", nameof(createParams));
      }

      if (!createParams.IsSetUid)
      {
        throw new System.ArgumentException("Uid should be set.", nameof(createParams));
      }

      if (!createParams.IsSetOperationID)
      {
        throw new System.ArgumentException("OperationID should be set.", nameof(createParams));
      }

      // ActPosition is required only for FBD; other languages continue from whatever value is
      // present.
      if (language == ProgrammingLanguage.FBD && !createParams.IsSetActPosition)
      {
        throw new System.ArgumentException("ActPosition should be set.", nameof(createParams));
      }

      InstructionAttributesOpns attributes = (InstructionAttributesOpns)instructionOpns.Attributes;

      // @Code.Create.ReworkParameters@
      if (instructionOpns.ParameterList != null)
      {
        // The first parameter carrying a Section, TemplateReference or Type attribute stops the
        // import with a user error that names that attribute.
        foreach (ParameterOpns param in instructionOpns.ParameterList)
        {
          ParameterAttributesOpns paramAttr = (ParameterAttributesOpns)param.Attributes;

          if (paramAttr.IsSectionDefined)
          {
            throw new UserException("FeedbackOpenness", "Openness_Feedback_AttributeNotSupported", new MultilingualText("Section"),
              new MultilingualText("Instruction"), new MultilingualText(createParams.ParentUid));
          }

          if (paramAttr.IsTemplateRefernceDefined)
          {
            throw new UserException("FeedbackOpenness", "Openness_Feedback_AttributeNotSupported", new MultilingualText("TemplateReference"),
              new MultilingualText("Instruction"), new MultilingualText(createParams.ParentUid));
          }

          if (paramAttr.IsTypeDefined)
          {
            throw new UserException("FeedbackOpenness", "Openness_Feedback_AttributeNotSupported", new MultilingualText("Type"),
              new MultilingualText("Instruction"), new MultilingualText(createParams.ParentUid));
          }
        }
      }
      // @end@

      IIdentDataEOM calleeData = null;
      IIdentDataEOM iIdentDataEOM = null;

      // @Code.Create.AssignBlockInfoUId@
      //The UId should be continue.
      if (!createParams.IsSetBlockInterfaceInfoUid)
      {
        // When no block interface uid was supplied, both that uid and the instruction's attribute
        // UId become 0.
        createParams.BlockInterfaceInfoUid = 0;
        attributes.UId = createParams.BlockInterfaceInfoUid;
      }
      // @end@

      // @Code.Create.CheckAttributes.Instruction@
      if (!((InstructionAttributesOpns)instructionOpns.Attributes).IsNameDefined && !instructionOpns.IsInstanceDefined)
      {
        // An instruction needs either a name or an instance; with neither, there is nothing from
        // which to resolve the callee.
        throw new UserException("FeedbackOpenness", "Opns_Fbk_CallInfoInstructionMissingNameInformation",
          new MultilingualText("Instruction"), new MultilingualText("Name"), new MultilingualText("Instance"), new MultilingualText(createParams.ParentUid));
      }
      // @end@

      // @Code.Create.CallInfoUtils@
      if (createParams.Scope == OpnsOperandScope.Call || createParams.Scope == OpnsOperandScope.CallWithType)
      {
        // Only an unnamed instruction with an instance resolves its callee from the instance. It
        // uses a separate CreateParameters, so the instance's creation writes into its own object
        // and not into the caller's scope, comment list or ident data.
        if (instructionOpns.IsInstanceDefined && !((InstructionAttributesOpns)instructionOpns.Attributes).IsNameDefined)
        {
          CreateParameters parameters = new CreateParameters()
          {
            Uid = createParams.Uid,
            Dependency = createParams.Dependency,
            OperationID = createParams.OperationID,
            ActPosition = createParams.ActPosition,
            ParentUid = createParams.ParentUid
          };
          calleeData = InstanceOpns.Create(instructionOpns.Instance, parameters, language);
        }

        if (calleeData != null)
        {
          // When the callee came from the instance, the instruction's own ident data is created
          // unnamed under the block interface uid, and the caller's Uid is then restored. For
          // example, Uid 12 with BlockInterfaceInfoUid 0 creates the data under 0 and leaves Uid
          // at 12 afterwards.
          int backupUID = createParams.Uid;

          createParams.Uid = createParams.BlockInterfaceInfoUid;
          iIdentDataEOM = GetInstructionData(createParams, default, attributes.Version);

          createParams.Uid = backupUID;
        }
        else
        {
          // Without an instance callee, the named instruction's data serves as both the callee
          // data and the ident data.
          calleeData = iIdentDataEOM = GetInstructionData(createParams, attributes.Name, attributes.Version);
        }
      }
      else
      {
        // Scopes other than Call and CallWithType can't hold an instruction here and fail with a
        // nothing-imported feedback.
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported",
          new MultilingualText(string.Empty), new MultilingualText(createParams.ParentUid));
      }
      // @end@

      // @Code.Create.AssignIdentData.Instruction@
      createParams.IdentData = iIdentDataEOM;
      // @end@
      // @Code.Create.AssignCalleeData@
      createParams.CalleeData = calleeData;
      // @end@

      // @Code.Create.ImportStructuredItems.BeforeToken@
      ++createParams.ActPosition;
      // Comments before the token are refused for KOP and FUP. For other languages,
      // CommentGOpns.Create numbers them from the running ActPosition, and the advanced value is
      // written back so that later items follow them.
      if (instructionOpns.IsCommentListBeforeTokenDefined)
      {
        if (OpnsStaticHelper2.IsKopFup(language))
        {
          throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode",
            new MultilingualText("Comment"), new MultilingualText(createParams.ParentUid));
        }

        // A local copy is needed because a property cannot be passed by ref.
        int actPos = createParams.ActPosition;
        IList<ICommentItemEOM> commentsList = CommentGOpns.Create(instructionOpns.CommentListBeforeToken,
          createParams.Dependency, ref actPos, language, createParams.ParentUid);
        createParams.ActPosition = actPos;

        // The list is created on first use and then appended to, so comments from both comment
        // steps, and from any earlier use of the same parameters, accumulate.
        createParams.CommentList ??= new List<ICommentItemEOM>();
        createParams.CommentList.AddRange(commentsList);
      }
      // @end@

      if (instructionOpns.IsInstanceDefined)
      {
        // An instance takes one position after the leading comments. For example, with no
        // comments, ActPosition goes from 5 to 6 on entry and to 7 here.
        ++createParams.ActPosition;
      }

      // @Code.Create.ImportStructuredItems.Token@
      if (instructionOpns.IsTokenDefined)
      {
        // Only a comma is accepted as token text; any other text is reported back together with
        // the text that was found.
        if (((TokenAttributesOpns)instructionOpns.Token.Attributes).Text != ",")
        {
          throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidValue", new MultilingualText("Token"),
            new MultilingualText(((TokenAttributesOpns)instructionOpns.Token.Attributes).Text), new MultilingualText(createParams.ParentUid));
        }

        TokenOpns.Create(instructionOpns.Token, language, createParams.ParentUid);
      }
      // @end@

      // @Code.Create.ImportStructuredItems.AfterToken@
      if (instructionOpns.IsCommentListAfterTokenDefined)
      {
        // The same KOP/FUP restriction and position bookkeeping apply to the comments after the
        // token.
        if (OpnsStaticHelper2.IsKopFup(language))
        {
          throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode",
            new MultilingualText("Comment"), new MultilingualText(createParams.ParentUid));
        }

        int actPos = createParams.ActPosition;
        IList<ICommentItemEOM> commentsList = CommentGOpns.Create(instructionOpns.CommentListAfterToken,
          createParams.Dependency, ref actPos, language, createParams.ParentUid);
        createParams.ActPosition = actPos;

        createParams.CommentList ??= new List<ICommentItemEOM>();
        createParams.CommentList.AddRange(commentsList);
      }

      // @end@

      if (instructionOpns.IsInstanceDefined && ((InstructionAttributesOpns)instructionOpns.Attributes).IsNameDefined)
      {
        // After the creation of the instruction call the IPDB may not exist yet.
        InstructionCallInfoImporter.CreateDBForCallInfo(instructionOpns.Instance, createParams, language);
      }

      // Returns the callee data: the instance's data for an unnamed instance call, otherwise the
      // instruction's data. The instruction's ident data reaches the caller through
      // createParams.IdentData.
      return calleeData;
    }
    // @end@

    // @Method.Fill.CommentExample@
    internal static InstructionOpns Fill(CreateDependency dependency, ISTLCallInfoDataEOM callInfo, IOperandDataEOM db, ref int currentTokenNumber,
      IDictionary<int, ICommentItemEOM> commentItems)
    {
      // Builds an instruction from STL call info, taking comment items by token number.
      // currentTokenNumber is shared with the caller and moves forward as the instance, comments
      // and comma are read.
      if (callInfo == null)
      {
        throw new System.ArgumentNullException(nameof(callInfo));
      }

      if (dependency == null)
      {
        throw new System.ArgumentNullException(nameof(dependency));
      }

      if (dependency.FactoryForIdentData == null)
      {
        throw new System.ArgumentException("null == dependency.FactoryForIdentData", nameof(dependency));
      }

      IInstructionDataEOM idOpns;
      idOpns = callInfo.IdentData.Instruction;
      // Call info without instruction data yields null instead of an object.
      if (idOpns == null)
      {
        return null;
      }

      InstructionOpns opns = new InstructionOpns();

      opns.Attributes = InstructionAttributesOpns.Fill(idOpns, false);

      // When the callee is bound to a local or global variable, the attributes are filled again
      // with true and the instance is read at the call's UId.
      if (callInfo.CalleeData?.LocalVariable != null || callInfo.CalleeData?.GlobalVariable != null)
      {
        opns.Attributes = InstructionAttributesOpns.Fill(idOpns, true);
        opns.Instance = InstanceOpns.Fill(dependency, callInfo.CalleeData, ref currentTokenNumber, commentItems, callInfo.UId);
        opns.IsInstanceDefined = true;
      }

      // @Code.Fill.GetCommentBeforeToken@
      ++currentTokenNumber;
      // The token number advances once whether or not instance DB data exists, but comments are
      // read only when it does. If at least one comment is found, the comma token is created along
      // with it.
      if (callInfo.InstanceDBData != null)
      {
        IList<CommentGOpns> commentsBeforeToken = CommentGOpns.Fill(commentItems, ref currentTokenNumber, false);
        if (commentsBeforeToken != null && commentsBeforeToken.Count > 0)
        {
          opns.CommentListBeforeToken = commentsBeforeToken;
          opns.IsCommentListBeforeTokenDefined = true;

          opns.Token = TokenOpns.Fill(",", NumBlCrIndex.FBDBlk_INSTRUCTION_COMMA);
          opns.IsTokenDefined = true;
        }
      }
      // @end@

      // @Code.Fill.GetCommentAfterToken@
      if (callInfo.InstanceDBData != null)
      {
        // A second advance covers the position after the comma. The comma is created here if the
        // leading comments didn't create it, so comments after the token always come with a token.
        ++currentTokenNumber;
        IList<CommentGOpns> commentsAfterToken = CommentGOpns.Fill(commentItems, ref currentTokenNumber, false);
        if (commentsAfterToken != null && commentsAfterToken.Count > 0)
        {
          if (!opns.IsTokenDefined)
          {
            opns.Token = TokenOpns.Fill(",", NumBlCrIndex.FBDBlk_INSTRUCTION_COMMA);
            opns.IsTokenDefined = true;
          }

          opns.CommentListAfterToken = commentsAfterToken;
          opns.IsCommentListAfterTokenDefined = true;
        }
      }
      // @end@

      // @Code.Fill.DataInstructionTemplateValues.tvList@
      if (idOpns.TemplateVariables != null && idOpns.TemplateVariables.Any())
      {
        // The list and its flag are set only when at least one template variable exists; each
        // variable yields one entry, in order.
        opns.TemplateValueList = new List<TemplateValueOpns>();
        opns.IsTemplateValueListDefined = true;
        foreach (ITemplateVariableEOM tvDataItem in idOpns.TemplateVariables)
        {
          TemplateValueOpns tvOpnsItem = TemplateValueOpns.Fill(tvDataItem, callInfo);
          opns.TemplateValueList.Add(tvOpnsItem);
        }
      }

      // @end@

      // @Code.Fill.GetInstanceOpnsIfParameterLocal@
      if (callInfo.InstanceDBData != null && db != null && callInfo.InstanceDBData == db.OperandData)
      {
        // When the instance DB is the same operand data as db, the instance is read from it with
        // UId 0, replacing any instance set from the callee variable.
        opns.Instance = InstanceOpns.Fill(dependency, callInfo.InstanceDBData, ref currentTokenNumber, commentItems, 0);
        opns.IsInstanceDefined = true;
      }
      // @end@

      // @Code.Fill.CallParameter@
      if (callInfo.ActualParameters != null)
      {
        foreach (IParameterDataEOM pData in callInfo.ActualParameters)
        {
          // The list is created lazily, so an empty ActualParameters leaves it null and its flag
          // false.
          if (!opns.IsParameterListDefined)
          {
            opns.ParameterList = new List<ParameterOpns>();
            opns.IsParameterListDefined = true;
          }

          // Each parameter is built from the call info and its own data and appended in the order
          // of ActualParameters.
          ParameterOpns paramOpns = ParameterOpns.Fill(dependency, callInfo, pData);
          opns.ParameterList.Add(paramOpns);
        }
      }
      // @end@

      return opns;
    }
    // @end@

    private static IIdentDataEOM GetInstructionData(CreateParameters createParams, string name, string version)
    {
      // @Code.Create.CreateIdentData.Instruction@
      IIdentDataEOM iIdentDataEOM;
      // The name is null when the callee came from the instance. A false result from the factory
      // becomes a nothing-imported user error, so the caller never receives null.
      if (!createParams.Dependency.FactoryForIdentData.TryCreateInstructionDataForImport(name, version, null, out iIdentDataEOM))
      {
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported",
          new MultilingualText(string.Empty), new MultilingualText(createParams.ParentUid));
      }
      // @end@

      return iIdentDataEOM;
    }

    /// <summary>
    /// Holds the default strategy until a constructor assigns one. The strategy and XML
    /// constructors store the caller's value, and if that value is null, Import and Export throw.
    /// </summary>
    private ICalculateInterface calculateStrategy = new OtherLanguageInstructionLogicV15(); // Strategy for any import/export/create behavior.
  }// @CyclicComplianceConstructEnd@
}// @CyclicComplianceConstructEnd@
