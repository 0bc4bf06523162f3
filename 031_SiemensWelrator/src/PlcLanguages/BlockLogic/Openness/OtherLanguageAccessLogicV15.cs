/*
 * Extends the V14SP1 access import so that Reference and DataType child elements are accepted too,
 * while export is inherited unchanged. Import checks its arguments and calls ImportV15, which
 * repeats the base header steps: BRIVOBEX rejection, attributes, UId, scope check and counter
 * increment. For each child element it then tries ImportAccessItemsV15 first and falls back to the
 * inherited ImportAccessItemsV14Sp1.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  using System;
  using System.Xml;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

  /// <summary>
  /// OtherLanguageAccessLogicV15 class. This class is the branching of class OtherLanguageAccessLogicV14SP1.
  /// </summary>
  /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.OtherLanguageAccessLogicV14SP1" />
  internal class OtherLanguageAccessLogicV15 : OtherLanguageAccessLogicV14SP1
  {
    private static void ImportV15(
      AccessOpns access,
      XmlReader xmlReader,
      int accessCount,
      string parentUId,
      ProgrammingLanguage language)
    {
      if (xmlReader == null)
        throw new ArgumentNullException(nameof (xmlReader));
      if (language == ProgrammingLanguage.BRIVOBEX)
        throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
      access.Attributes = (GeneralAttributesOpns) new AttributesOpns(xmlReader, parentUId);
      access.Language = language;
      access.AccessCount = accessCount;
      if (access.Attributes.IsUIdDefined)
        parentUId = access.Attributes.UId.ToString();
      if (((AttributesOpns) access.Attributes).Scope == OpnsOperandScope.PredefinedVariable && access.Language != ProgrammingLanguage.BRIVOBEX)
        throw new UserException("FeedbackOpenness", "Opns_Fbk_WrongScopeConstellation", new MultilingualText[3]
        {
          (MultilingualText) ((AttributesOpns) access.Attributes).Scope.ToString(),
          (MultilingualText) "Access",
          (MultilingualText) parentUId
        });
      // Saturating increment as in the base class: 7 becomes 8, and int.MaxValue stays as it is.
      if (accessCount < int.MaxValue)
        ++accessCount;
      bool elementConsumed = false;
      bool isSupported = false;
      while (elementConsumed || xmlReader.Read())
      {
        elementConsumed = false;
        // The short-circuit order matters. A Reference makes the V15 dispatcher return true, so
        // the base one is not called and the loop skips Read. A Symbol returns false here, and the
        // base dispatcher parses it and returns true. An Address returns false from both but sets
        // isSupported, so nothing is thrown and the loop reads on. Unknown names throw inside the
        // base dispatcher.
        if (xmlReader.NodeType == XmlNodeType.Element && !(elementConsumed = OtherLanguageAccessLogicV15.ImportAccessItemsV15(access, xmlReader, accessCount, language, parentUId)) && (!(elementConsumed = OtherLanguageAccessLogicV14SP1.ImportAccessItemsV14Sp1(access, xmlReader, accessCount, out isSupported, language, parentUId)) && !isSupported))
          throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[2]
          {
            (MultilingualText) xmlReader.Name,
            (MultilingualText) parentUId
          });
      }
    }

    /// <summary>
    /// Returns true only for Reference and DataType, after Skip has moved the outer reader past the
    /// element; for any other name it leaves the reader in place and returns false, so the base
    /// dispatcher can handle the same element.
    /// </summary>
    private static bool ImportAccessItemsV15(
      AccessOpns access,
      XmlReader xmlReader,
      int accessCount,
      ProgrammingLanguage language,
      string parentUId)
    {
      bool consumed = false;
      switch (xmlReader.Name)
      {
        case "Reference":
          XmlReader xmlReader1 = xmlReader.ReadSubtree();
          xmlReader1.MoveToContent();
          // The reference gets the incremented accessCount, as nested symbols and instructions do
          // in the base dispatcher.
          access.Reference = ReferenceOpns.Import(xmlReader1, language, parentUId, accessCount);
          access.IsReferenceDefined = true;
          xmlReader.Skip();
          consumed = true;
          break;
        case "DataType":
          XmlReader xmlReader2 = xmlReader.ReadSubtree();
          xmlReader2.MoveToContent();
          access.DataType = new DataTypeOpns(xmlReader2, language, parentUId);
          access.IsDataTypeOpnsDefined = true;
          xmlReader.Skip();
          consumed = true;
          break;
      }
      return consumed;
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
    public override void Import(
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
      int accessCount = 0;
      // Same rule as the base class: only a boxed int in extraParams counts, and anything else
      // gives 0.
      if (extraParams != null && extraParams is int)
        accessCount = (int) extraParams;
      opns.Language = language;
      OtherLanguageAccessLogicV15.ImportV15((AccessOpns) opns, xmlReader, accessCount, parentUId, language);
    }
  }
}
