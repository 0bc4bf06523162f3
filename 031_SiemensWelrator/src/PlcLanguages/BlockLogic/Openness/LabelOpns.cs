using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DOM;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  using BlockHandling = Siemens.Welrator.Lang.BlockHandling;
  #region MasterClass
  public class LabelDeclarationOpns
  {
    #region Construction
    /// <summary>
    /// Constructs a new instance of the LabelDeclaration class
    /// </summary>
    public LabelDeclarationOpns()
    {
      // Nothing to do here - empty constructor
    }

    /// <summary>
    /// Constructs a new instance of the LabelDeclaration class and copies the specified values
    /// </summary>
    public LabelDeclarationOpns(LabelDeclarationOpns opns)
    {
      if (opns == null)
      {
        throw new ArgumentNullException("opns");
      }

      // clone all attributes and tags
      this.Attributes = (LabelDeclarationAttributesOpns)opns.Attributes.Clone();
      this.Label = (LabelOpns)opns.Label.Clone();
      this.IsNumBLsIntegerAttributeDefined = opns.IsNumBLsIntegerAttributeDefined;
      this.NumBLsIntegerAttribute = opns.NumBLsIntegerAttribute == null ? null : (AttributeTagHandlerOpns<int>)opns.NumBLsIntegerAttribute.Clone();
      this.IsTokenDefined = opns.IsTokenDefined;
      this.Token = opns.Token == null ? null : (TokenOpns)opns.Token.Clone();
      this.CommentListBeforeColon = opns.CommentListBeforeColon == null ? null : opns.CommentListBeforeColon.Select(c => (CommentGOpns)c.Clone()).ToList();
      this.CommentListAfterColon = opns.CommentListAfterColon == null ? null : opns.CommentListAfterColon.Select(c => (CommentGOpns)c.Clone()).ToList();
    }
    #endregion

    #region App2PLC
    /// <summary>
    /// Imports an opns-object from an XML-Reader-object
    /// </summary>
    /// <param name="xmlReader">XML-Reader-object</param>
    /// <param name="language">programming language for which the block/SDB is built</param>
    /// <param name="parentUId">parent UId</param>
    /// <returns>LabelDeclaration - opns-object</returns>
    public static LabelDeclarationOpns Import(XmlReader xmlReader, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef, string parentUId = "")
    {
      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      LabelDeclarationOpns label = new LabelDeclarationOpns();
      label.Attributes = new LabelDeclarationAttributesOpns(xmlReader, parentUId);

      if (label.Attributes.IsUIdDefined)
      {
        // From here on, nested elements report errors under this declaration's own UId instead of
        // the caller's, so messages point at the innermost element that has an id.
        parentUId = label.Attributes.UId.ToString();
      }

      // IntegerAttribute
      if (xmlReader.Read() && xmlReader.Name == "IntegerAttribute")
      {
        label.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);
        if (label.NumBLsIntegerAttribute != null)
        {
          label.NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
          label.IsNumBLsIntegerAttributeDefined = true;
        }

        // skip control character
        xmlReader.Read();
      }

      // Label
      if (xmlReader.Name == "Label")
      {
        // The V15 strategy is the default. It rejects any child content inside the Label element
        // and accepts only its attributes.
        ICalculateInterface strategy = new OtherLanguageLabelLogicV15();

        // Documents that carry the V1 schema marker are read with the V14SP1 strategy instead of
        // the V15 one.
        if (GeneralAttributesOpns.IsSchemaVersionV1 (xmlReader))
        {
          strategy = new OtherLanguageLabelLogicV14SP1();
        }

        // The LabelOpns constructor consumes the Label element through the chosen strategy.
        // Afterwards the reader still sits on or inside that element.
        label.Label = new LabelOpns(strategy, xmlReader, language, parentUId);

        // Step off the Label node. If it was written with a separate end tag, the reader now lands
        // on '</Label>' and the next block steps past it as well.
        xmlReader.Read();

        // need to skip end tag '</Label>'
        if (xmlReader.Name == "Label")
        {
          // skip end tag '</Label>'
          xmlReader.Read();
        }

        // Comment lines before colon
        while ((xmlReader.Name == "Comment") ||
          (xmlReader.Name == "LineComment") ||
          (xmlReader.Name == "NewLine") ||
          (xmlReader.Name == "Blank"))
        {
          // Only start elements are imported. End tags and whitespace nodes with the same names
          // are passed over by the Read below, so each comment item is added once.
          if (xmlReader.NodeType == XmlNodeType.Element)
          {
            // KOP/FUP doesn`t support comment, new line, blank and line comment
            if (OpnsStaticHelper2.IsKopFup(language))
            {
              // KOP/FUP networks cannot hold text items, so any comment or layout element in front
              // of the colon aborts the whole import.
              throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedLineComment", (MultilingualText)parentUId);
            }

            if (label.IsCommentListBeforeColonDefined == false)
            {
              label.CommentListBeforeColon = new List<CommentGOpns>();
            }

            label.CommentListBeforeColon.Add(CommentGOpns.Import(xmlReader, parentUId, language));
          }

          xmlReader.Read();
        }

        // Token
        if (xmlReader.Name == "Token")
        {
          // ReadSubtree limits TokenOpns to the Token element, so it cannot read past its end into
          // the following comments.
          XmlReader subXmlReader = xmlReader.ReadSubtree();
          subXmlReader.MoveToContent();

          label.Token = new TokenOpns(subXmlReader, language, parentUId);
          // Skip moves the outer reader past the whole Token element, whatever the sub-reader
          // consumed, so the next loop starts on the node after the token.
          xmlReader.Skip();
          label.IsTokenDefined = true;
        }

        // Comment lines after colon
        while ((xmlReader.Name == "Comment") ||
          (xmlReader.Name == "LineComment") ||
          (xmlReader.Name == "NewLine") ||
          (xmlReader.Name == "Blank"))
        {
          if (xmlReader.NodeType == XmlNodeType.Element)
          {
            // KOP/FUP doesn`t support comment, new line, blank and line comment
            if (OpnsStaticHelper2.IsKopFup(language))
            {
              throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedLineComment", (MultilingualText)parentUId);
            }

            if (label.IsCommentListAfterColonDefined == false)
            {
              label.CommentListAfterColon = new List<CommentGOpns>();
            }

            label.CommentListAfterColon.Add(CommentGOpns.Import(xmlReader, parentUId, language));
          }

          xmlReader.Read();
        }
      }
      else
      {
        // A LabelDeclaration without a Label child is rejected outright. There is no declaration
        // without a name.
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingLabel", (MultilingualText)parentUId);
      }

      return label;
    }
    #endregion

    #region PLC2App
    /// <summary>
    /// Exports a LabelDeclaration object via XmlDataWriter
    /// </summary>
    /// <param name="xmlWriter">XmlWriter to write output to</param>
    /// <param name="flags">Specifies XML output style and subtree to be exported</param>
    /// <param name="labelDeclaration">Node</param>
    /// <param name="language">programming language for which the block/SDB is built</param>
    public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, LabelDeclarationOpns labelDeclaration, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef)
    {
      if (xmlWriter == null)
      {
        throw new ArgumentNullException("xmlWriter");
      }

      if (labelDeclaration == null)
      {
        throw new ArgumentNullException("labelDeclaration");
      }

      // The export order is attributes, NumBLs, Label, comments before the colon, Token, comments
      // after the colon. It matches the order Import expects, so an exported declaration can be
      // read back.
      xmlWriter.WriteStartElement("LabelDeclaration");

      // attributes
      labelDeclaration.Attributes.Export(xmlWriter, flags);

      // IntegerAttribute
      if (labelDeclaration.IsNumBLsIntegerAttributeDefined && (flags & CompileUnitExportFlags.Attributes) == CompileUnitExportFlags.Attributes)
      {
        AttributeTagHandlerOpns<int>.Export(xmlWriter, flags, labelDeclaration.NumBLsIntegerAttribute);
      }

      // label
      labelDeclaration.Label.Export(xmlWriter, flags);

      // comment lines before colon
      if (labelDeclaration.IsCommentListBeforeColonDefined)
      {
        CommentGOpns.Export(xmlWriter, flags, labelDeclaration.CommentListBeforeColon, language);
      }

      // token
      if (labelDeclaration.IsTokenDefined)
      {
        TokenOpns.Export(xmlWriter, flags, labelDeclaration.Token);
      }

      // comment lines after colon
      if (labelDeclaration.IsCommentListAfterColonDefined)
      {
        CommentGOpns.Export(xmlWriter, flags, labelDeclaration.CommentListAfterColon, language);
      }

      xmlWriter.WriteEndElement();
    }
    #endregion

    #region Create Opns for App2PLC Transfer
    /// <summary>
    /// Create a new ident-data for this opnslabel with filling the data into the given createDependency
    /// </summary>
    /// <param name="labelDeclaration">the imported opns label declaration data</param>
    /// <param name="createParams">transfer parameters that are changed</param>
    /// <param name="language">language where the network is created</param>
    /// <returns>created ident-data</returns>
    internal static IIdentDataEOM Create(LabelDeclarationOpns labelDeclaration, CreateParameters createParams, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef)
    {
      if (labelDeclaration == null)
      {
        throw new ArgumentNullException("labelDeclaration");
      }

      if (createParams == null)
      {
        throw new ArgumentNullException("createParams");
      }

      if (createParams.Dependency == null)
      {
        throw new ArgumentException("createParams.Dependency == null", "createParams");
      }

      // STL positions are counted token by token through ActPosition. Without an initial value the
      // increments below would produce meaningless positions.
      if (language == BlockHandling.DOLExternal.ProgrammingLanguage.STL && !createParams.IsSetActPosition)
      {
        throw new System.ArgumentException("ActPosition should be set.");
      }

      // UId
      if ((!labelDeclaration.Attributes.IsUIdDefined) &&
        language != BlockHandling.DOLExternal.ProgrammingLanguage.STL)
      {
        // if uid is mandatory, throw exception, it will be ignored otherwise
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingUID", (MultilingualText)"UId", (MultilingualText)createParams.ParentUid);
      }

      // STL labels must not carry a UId. ParentUid is switched first so the error message names
      // the offending UId.
      if (labelDeclaration.Attributes.IsUIdDefined &&
        language == BlockHandling.DOLExternal.ProgrammingLanguage.STL)
      {
        createParams.ParentUid = labelDeclaration.Attributes.UId.ToString();

        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", (MultilingualText)"UId", (MultilingualText)createParams.ParentUid);
      }

      if (labelDeclaration.Attributes.IsUIdDefined)
      {
        createParams.Uid = labelDeclaration.Attributes.UId;
        createParams.ParentUid = createParams.Uid.ToString();
      }
      else
      {
        // A Uid of 0 marks "no UId". This branch is only reached for STL, because every other
        // language without a UId has already thrown.
        createParams.Uid = 0;
      }

      // For STL a NumBLs attribute is accepted only when it is marked informative. An attribute
      // carrying a real value is refused.
      if (language == BlockHandling.DOLExternal.ProgrammingLanguage.STL &&
        labelDeclaration.IsNumBLsIntegerAttributeDefined && !labelDeclaration.NumBLsIntegerAttribute.Attributes.IsInformative)
      {
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", (MultilingualText)"NumBLs", (MultilingualText)createParams.ParentUid);
      }

      // KOP/FUP accept no NumBLs attribute at all, informative or not.
      if (OpnsStaticHelper2.IsKopFup(language) &&
        labelDeclaration.IsNumBLsIntegerAttributeDefined)
      {
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedIntegerAttribute", (MultilingualText)createParams.ParentUid);
      }

      // label
      IIdentDataEOM result = LabelOpns.Create(labelDeclaration.Label, createParams, language);

      // CommentListBeforeColon
      if (labelDeclaration.IsCommentListBeforeColonDefined)
      {
        // ensure comment list initialized in create parameters
        if (createParams.CommentList == null)
        {
          createParams.CommentList = new List<ICommentItemEOM>();
        }

        // ActPosition is passed by ref through a local copy. CommentGOpns.Create advances it by
        // the number of positions the comments use, and the result is written back so the colon
        // gets the next slot.
        int actPosition = createParams.ActPosition;

        if (OpnsStaticHelper2.IsKopFup(language))
        {
          throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedComment", (MultilingualText)createParams.ParentUid);
        }

        IList<ICommentItemEOM> commentList = CommentGOpns.Create(labelDeclaration.CommentListBeforeColon, createParams.Dependency, ref actPosition, language, createParams.ParentUid);
        createParams.ActPosition = actPosition;

        // ensure comment list initialized in create parameters
        if (createParams.CommentList == null)
        {
          createParams.CommentList = new List<ICommentItemEOM>();
        }

        createParams.CommentList.AddRange(commentList);
      }

      // next token after label
      ++createParams.ActPosition;

      // token
      if (labelDeclaration.IsTokenDefined)
      {
        if (OpnsStaticHelper2.IsKopFup(language))
        {
          throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)"Token", (MultilingualText)createParams.ParentUid);
        }

        // check for correct colon
        if (((TokenAttributesOpns)labelDeclaration.Token.Attributes).Text != ":")
        {
          throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidValue", (MultilingualText)"Token", (MultilingualText)((TokenAttributesOpns)labelDeclaration.Token.Attributes).Text, (MultilingualText)createParams.ParentUid);
        }

        TokenOpns.Create(labelDeclaration.Token, language, createParams.ParentUid);
      }

      // CommentListAfterColon
      if (labelDeclaration.IsCommentListAfterColonDefined)
      {
        // Same ref round trip as for the comments before the colon. The position after these
        // comments becomes the start for the next item in the network.
        int actPosition = createParams.ActPosition;

        if (OpnsStaticHelper2.IsKopFup(language))
        {
          throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedComment", (MultilingualText)createParams.ParentUid);
        }

        IList<ICommentItemEOM> commentList = CommentGOpns.Create(labelDeclaration.CommentListAfterColon, createParams.Dependency, ref actPosition, language, createParams.ParentUid);
        createParams.ActPosition = actPosition;

        // ensure comment list initialized in create parameters
        if (createParams.CommentList == null)
        {
          createParams.CommentList = new List<ICommentItemEOM>();
        }

        createParams.CommentList.AddRange(commentList);
      }

      return result;
    }
    #endregion

    /// <summary>
    /// Fills the data of the IdentData into the Openness-Model
    /// </summary>
    internal static LabelDeclarationOpns Fill(CreateDependency dependency, int labelUId, IIdentDataEOM labelData, ref int currentTokenNumber, IDictionary<int, ICommentItemEOM> commentItems)
    {
      if (labelData == null)
      {
        throw new System.ArgumentNullException("labelData");
      }

      if (dependency == null)
      {
        throw new System.ArgumentNullException("dependency");
      }

      LabelDeclarationOpns labelDeclaration = new LabelDeclarationOpns();
      labelDeclaration.Attributes = LabelDeclarationAttributesOpns.Fill(labelUId);

      // NumBLs is filled with the automatic-numbering index. The defined flag follows from whether
      // the helper returned an attribute, so a null result simply omits it on export.
      labelDeclaration.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(NumBlCrIndex.AutomaticNumbering);
      labelDeclaration.IsNumBLsIntegerAttributeDefined = labelDeclaration.NumBLsIntegerAttribute != null;

      labelDeclaration.Label = LabelOpns.Fill(labelData);
      // Step over the label name. This mirrors the increment in LabelOpns.Create, so the comment
      // lookups below use the same positions Create assigned.
      currentTokenNumber++;

      // Comments are looked up by token number. Fill advances currentTokenNumber past the entries
      // it consumes.
      IList<CommentGOpns> comments = CommentGOpns.Fill (commentItems, ref currentTokenNumber, false);
      if (comments != null && comments.Count > 0)
      {
        labelDeclaration.CommentListBeforeColon = comments;

        // A colon token is created only when comments exist. The comments before and after the
        // colon are exported around the token, so without it the two lists would not be separated
        // in the XML.
        labelDeclaration.Token = TokenOpns.Fill(":", NumBlCrIndex.KeyValue, (0));
        labelDeclaration.IsTokenDefined = true;
      }

      // Step over the colon, matching the colon increment in Create.
      currentTokenNumber++;

      comments = CommentGOpns.Fill(commentItems, ref currentTokenNumber, false);
      if (comments != null && comments.Count > 0)
      {
        // If there were no comments before the colon, the colon token is still needed to separate
        // the comments after it from the label.
        if (labelDeclaration.IsTokenDefined == false)
        {
          labelDeclaration.Token = TokenOpns.Fill(":", NumBlCrIndex.KeyValue, (0));
          labelDeclaration.IsTokenDefined = true;
        }

        labelDeclaration.CommentListAfterColon = comments;
      }

      return labelDeclaration;
    }

    #region properties
    /// <summary>
    /// Attributes
    /// </summary>
    public LabelDeclarationAttributesOpns Attributes { get; set; }

    /// <summary>
    /// NumBLs integer attribute
    /// </summary>
    public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute { get; set; }

    /// <summary>
    /// is IntegerAttribute for NumBLs defined
    /// </summary>
    public bool IsNumBLsIntegerAttributeDefined { get; set; }

    /// <summary>
    /// Label
    /// </summary>
    public LabelOpns Label { get; set; }

    /// <summary>
    /// CommentListBeforeColon
    /// </summary>
    public IList<CommentGOpns> CommentListBeforeColon { get; set; }

    /// <summary>
    /// Is the CommentListBeforeColon property defined
    /// </summary>
    public bool IsCommentListBeforeColonDefined { get { return (this.CommentListBeforeColon != null) && (this.CommentListBeforeColon.Count > 0); } }

    /// <summary>
    /// Token
    /// </summary>
    public TokenOpns Token { get; set; }

    /// <summary>
    /// is Token defined
    /// </summary>
    public bool IsTokenDefined { get; set; }

    /// <summary>
    /// CommentListAfterColon
    /// </summary>
    public IList<CommentGOpns> CommentListAfterColon { get; set; }

    /// <summary>
    /// Is the CommentListAfterColon property defined
    /// </summary>
    public bool IsCommentListAfterColonDefined { get { return (this.CommentListAfterColon != null) && (this.CommentListAfterColon.Count > 0); } }
    #endregion

    #region ICloneable Member
    /// <summary>
    /// Clones an object and returns a new instance
    /// </summary>
    /// <returns>A new object </returns>
    public virtual object Clone()
    {
      // Cloning goes through the copy constructor. It dereferences Attributes and Label directly,
      // so both must be set before cloning.
      return new LabelDeclarationOpns(this);
    }
    #endregion

    public virtual bool Equals(object obj, bool isImport)
    {
      // An object of another type, like null, yields false.
      LabelDeclarationOpns other = obj as LabelDeclarationOpns;

      if (other == null)
      {
        return false;
      }

      var res = this.Attributes.Equals(other.Attributes);

      res &= this.Label.Equals(other.Label);

      // Both the defined flags and the lists are compared, because an empty list and a null list
      // count as equally undefined.
      res &= this.IsCommentListAfterColonDefined == other.IsCommentListAfterColonDefined;
      res &= OpnsStaticHelper2.AreObjectsEquals(this.CommentListAfterColon, other.CommentListAfterColon);

      res &= this.IsCommentListBeforeColonDefined == other.IsCommentListBeforeColonDefined;
      res &= OpnsStaticHelper2.AreObjectsEquals(this.CommentListBeforeColon, other.CommentListBeforeColon);

      res &= this.IsNumBLsIntegerAttributeDefined == other.IsNumBLsIntegerAttributeDefined;
      res &= OpnsStaticHelper2.AreObjectsEquals(this.NumBLsIntegerAttribute, other.NumBLsIntegerAttribute);

      res &= this.IsTokenDefined == other.IsTokenDefined;
      res &= OpnsStaticHelper2.AreObjectsEquals(this.Token, other.Token);

      return res;
    }

    public override bool Equals(object other)
    {
      // Plain Equals compares with isImport set to false.
      return Equals (other, false);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
  #endregion

  #region Label
  public class LabelOpns : StructuredOpnsClass
  {
    #region Create Opns for App2PLC Transfer
    internal static IIdentDataEOM Create(LabelOpns label, CreateParameters createParams, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef)
    {
      if (label == null)
      {
        throw new ArgumentNullException("label");
      }

      if (createParams == null)
      {
        throw new ArgumentNullException("createParams");
      }

      if (createParams.Dependency == null)
      {
        throw new ArgumentException("createParams.Dependency == null", "createParams");
      }

      if (createParams.Dependency.CompileUnit == null)
      {
        throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
      }

      if (createParams.Dependency.FactoryForIdentData == null)
      {
        throw new ArgumentException("createParams.Dependency.FactoryForIdentData == null", "createParams");
      }

      if (!createParams.IsSetOperationID)
      {
        throw new System.ArgumentException("OperationID should be set.");
      }

      if (language == BlockHandling.DOLExternal.ProgrammingLanguage.STL && !createParams.IsSetActPosition)
      {
        throw new System.ArgumentException("ActPosition should be set.");
      }

      // label name is set by label position
      ++createParams.ActPosition;

      // create label
      IIdentDataEOM result;
      // The ident data is created from the label name alone. A refusal by the factory stops the
      // import with a user message and no further detail.
      if (!createParams.Dependency.FactoryForIdentData.TryCreateLabelData(((LabelAttributesOpns)label.Attributes).Name, out result))
      {
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", (MultilingualText)string.Empty, (MultilingualText)createParams.ParentUid);
      }

      return result;
    }
    #endregion

    #region Fill data from Ident-Model into Openness-Model
    internal static LabelOpns Fill(IIdentDataEOM labelData)
    {
      if (labelData == null)
      {
        throw new System.ArgumentNullException("labelData");
      }

      LabelOpns label = new LabelOpns();
      label.Attributes = LabelAttributesOpns.Fill(labelData);

      return label;
    }
    #endregion

    #region BRIVOBEX
    /// <summary>
    /// Imports a label from the XML-Reader-object as BRIVOBEX text
    /// </summary>
    /// <returns>the BRIVOBEX text of the label</returns>
    internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, string parentUId, object extraParams = null)
    {
      StringBuilder sb = new StringBuilder();
      ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId, BlockHandling.DOLExternal.ProgrammingLanguage.Undef);
      return sb.ToString();
    }

    /// <summary>
    /// Imports a label from the XML-Reader-object and appends its BRIVOBEX text to the given builder
    /// </summary>
    internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, string parentUId, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef)
    {
      BRIVOBEXLabelLogic.ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId, language);
    }

    /// <summary>
    /// Fills a label from an BRIVOBEX node into the Openness-Model
    /// </summary>
    /// <param name="oNode">BRIVOBEX label node</param>
    /// <param name="uIDProvider">provider for new UIds</param>
    /// <returns>the filled label</returns>
    internal static LabelOpns Fill(ISCLOpennessNode oNode, UIdProvider uIDProvider)
    {
      // A node without text yields a label with an empty name, not a null one.
      LabelAttributesOpns attributes = new LabelAttributesOpns(oNode.Text ?? string.Empty, uIDProvider.GetUId());
      LabelOpns label = new LabelOpns(attributes, new List<IOpnsClass>(), new BRIVOBEXLabelLogic(), BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX);

      ISCLOpennessLabel brivobexLabel = oNode as ISCLOpennessLabel;
      // The quote flag comes from the node viewed as a label. The node is expected to implement
      // ISCLOpennessLabel.
      BooleanAttributeOpns.FillQuote(label, brivobexLabel.HasQuotes, uIDProvider);

      // Children are kept in sibling order, so comments, blanks and tokens are exported back in
      // the order they appeared in the BRIVOBEX text. Node types not listed below are dropped.
      for (ISCLOpennessNode child = oNode.FirstChild; child != null; child = child.NextSib)
      {
        switch (child.NodeType)
        {
          case BRIVOBEXOpennessNodeType.LineComment:
          case BRIVOBEXOpennessNodeType.LineCommentInserted:
            label.StructuredItems.Add(new LineCommentOpns(child, uIDProvider, BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX, new BRIVOBEXLineCommentLogicV16()));
            break;

          case BRIVOBEXOpennessNodeType.CommentInserted:
            label.StructuredItems.Add(new CommentOpns(new CommentTOpns(child, uIDProvider), BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX, new BRIVOBEXCommentLogicV16()));
            break;

          case BRIVOBEXOpennessNodeType.NewLine:
            label.StructuredItems.Add(new NewLineOpns(new NewLineAttributesOpns(uIDProvider.GetUId(), child.NumLines)));
            break;

          case BRIVOBEXOpennessNodeType.Blank:
            label.StructuredItems.Add(new BlankOpns(new BlankAttributesOpns(uIDProvider.GetUId(), child.NumBlanks)));
            break;

          case BRIVOBEXOpennessNodeType.Token:
          case BRIVOBEXOpennessNodeType.Delimiter:
            // Tokens and delimiters are both stored as plain tokens, each with a fresh UId.
            label.StructuredItems.Add(TokenOpns.Fill(child.Text, NumBlCrIndex.Token, uIDProvider.GetUId()));
            break;
        }
      }

      return label;
    }
    #endregion

    /// <summary>
    /// The default strategy applies to instances created through the parameterless constructor.
    /// </summary>
    private ICalculateInterface calculateStrategy = new OtherLanguageLabelLogicV15();

    #region construction
    /// <summary>
    /// Constructs a new instance of the Label class
    /// </summary>
    public LabelOpns()
    {
      // Clear sets an empty attribute set and item list, so a new label never has null parts.
      Clear();
    }

    /// <summary>
    /// Constructs a new instance of a LabelOpns object and copies the specified values
    /// </summary>
    public LabelOpns(LabelOpns opns):this()
    {
      if (opns == null)
      {
        throw new ArgumentNullException("opns");
      }

      // The strategy object is shared with the source, not cloned. The strategies shown keep no
      // per-label state.
      calculateStrategy = opns.calculateStrategy;

      // create a copy of the parts
      if (opns.Attributes != null)
      {
        Attributes = (IOpnsAttribute)opns.Attributes.Clone();
      }

      if (opns.StructuredItems != null)
      {
        // Each structured item is cloned, so edits on the copy do not reach the original's items.
        StructuredItems = opns.StructuredItems.Select(item => (IOpnsClass)item.Clone()).ToList();
      }

      Language = opns.Language;
    }

    /// <summary>
    /// Constructor for a new Label object
    /// </summary>
    /// <param name="attributes">The attributes to be set</param>
    /// <param name="structuredItems">The structured items to be set</param>
    /// <param name="strategy">The calculation strategy to be set</param>
    /// <param name="language">programming language for which the block/SDB is built</param>
    public LabelOpns(LabelAttributesOpns attributes, List<IOpnsClass> structuredItems, ICalculateInterface strategy, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef)
    {
      // set parts
      Attributes = attributes;
      StructuredItems = structuredItems;
      calculateStrategy = strategy;

      Language = language;
    }

    /// <summary>
    /// Constructor for a new Label object with filled params
    /// </summary>
    /// <param name="strategy">calculation strategy to use</param>
    /// <param name="xmlReader">XML-Reader-object</param>
    /// <param name="language">programming language for which the block/SDB is built</param>
    /// <param name="parentUId">parent UId</param>
    public LabelOpns(ICalculateInterface strategy, XmlReader xmlReader, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef, string parentUId = "")
    {
      calculateStrategy = strategy;
      StructuredItems = new List<IOpnsClass>();
      Attributes = new LabelAttributesOpns();
      // The language is set by Import and then assigned again here with the same value.
      Import(xmlReader, language, parentUId, null);

      Language = language;
    }
    #endregion

    #region override methods

    public override void Import(System.Xml.XmlReader xmlReader, BlockHandling.DOLExternal.ProgrammingLanguage language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef, string parentUId = "", object extraParams = null)
    {
      if (calculateStrategy == null)
      {
        // A label built with a null strategy can exist. The error appears only when it is imported
        // or exported.
        throw new BlockLogicException("Label strategy is null");
      }

      Language = language;
      // A missing extraParams is passed on as the boxed integer 0, not as null.
      calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams ?? 0);
    }

    public override void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      if (calculateStrategy == null)
      {
        throw new BlockLogicException("Label strategy is null");
      }

      calculateStrategy.Export(this, xmlWriter, flags);
    }

    /// <summary>
    /// Clear object
    /// </summary>
    public override void Clear()
    {
      Language = BlockHandling.DOLExternal.ProgrammingLanguage.Undef;
      Attributes = new LabelAttributesOpns();
      StructuredItems = new List<IOpnsClass>();
    }
    #endregion

    #region ICloneable Overrides

    /// <summary>
    /// Clones the current Label object
    /// </summary>
    /// <returns>The cloned Label object</returns>
    public override object Clone()
    {
      return new LabelOpns(this);
    }

    #endregion

    #region IEquatable<object> Overrides

    /// <summary>
    /// Implements value comparison for two objects
    /// </summary>
    /// <param name="obj">The object to compare with the current instance</param>
    /// <returns>true if the current instance and the obj are equal, false otherwise.</returns>
    public override bool Equals(object obj, bool isImport)
    {
      LabelOpns other = obj as LabelOpns;

      if (other == null)
      {
        return false;
      }

      bool retVal = base.Equals(obj, isImport);
      retVal &= OpnsStaticHelper2.AreObjectsEquals(this.Attributes, other.Attributes);

      return retVal;
    }

    #endregion
  }
  #endregion

  #region Calculation strategy for V15
  internal class OtherLanguageLabelLogicV15 : OtherLanguageLabelLogicV14SP1
  {
    #region Import area

    /// <summary>
    /// Imports the label attributes; any content of the label is not supported.
    /// </summary>
    /// <param name="xmlReader">XML-Reader-object</param>
    /// <param name="opns">Calculation object</param>
    /// <param name="language">programming language for which the block/SDB is built</param>
    /// <param name="parentUId">parent UId</param>
    /// <param name="extraParams">additional parameter</param>
    public override void Import(IOpnsClass opns, System.Xml.XmlReader xmlReader, BlockHandling.DOLExternal.ProgrammingLanguage language, string parentUId, object extraParams = null)
    {
      if (opns == null)
      {
        throw new ArgumentNullException("opns");
      }

      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      if (parentUId == null)
      {
        throw new ArgumentNullException("parentUId");
      }

      // The attributes are read while the reader is still on the Label start element, before any
      // child node is touched.
      opns.Attributes = LabelAttributesOpns.ImportWithInstance(xmlReader, parentUId);

      // Errors about the label's content are reported under the label's own UId when it has one.
      if (opns.Attributes.IsUIdDefined)
      {
        parentUId = opns.Attributes.UId.ToString();
      }

      opns.Language = language;

      XmlReader subXmlReader = xmlReader.ReadSubtree();
      subXmlReader.MoveToContent();
      // An empty element, or one whose first node after the start tag is its end tag, counts as
      // having no items. Any child node at all, including text, is refused below.
      bool hasItems = (!subXmlReader.IsEmptyElement) && subXmlReader.Read() && subXmlReader.NodeType != XmlNodeType.EndElement;

      if (hasItems)
      {
        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)parentUId);
      }
    }
    #endregion
  }
  #endregion
}
