/*
 * Holds a token's text, optional UId and programming language, and reads or writes them as XML
 * attributes. The instance Import and Export delegate to static versions. Import collects the
 * values in locals and assigns them only after every check has passed, so an import that throws
 * leaves the object as it was. Fill builds instances from a token or plain text and treats UId 0
 * as no UId. Equality compares the base attributes, the text and the language.
 */
using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
  public class TokenAttributesOpns : GeneralAttributesOpns {
    /// <summary>
    /// A new instance has no UId until one is set or imported.
    /// </summary>
    public TokenAttributesOpns() {
      IsUIdDefined = false;
    }

    public TokenAttributesOpns(bool isUIdDefined, int uId, string text) {
      this.IsUIdDefined = isUIdDefined;
      this.UId = uId;
      this.Text = text;
    }

    /// <summary>
    /// Copies only the UId flag, the UId and the text; Language and the BRIVOBEX support object
    /// keep their defaults in the copy.
    /// </summary>
    public TokenAttributesOpns(TokenAttributesOpns opns) {
      if (opns == null) {
        throw new ArgumentNullException("opns");
      }
      this.IsUIdDefined = opns.IsUIdDefined;
      this.UId = opns.UId;
      this.Text = opns.Text;
    }

    public ProgrammingLanguage Language { get; set; }

    /// <summary>
    /// Must be set before Import when Language is BRIVOBEX, otherwise the static Import throws.
    /// </summary>
    internal ISCLOpennessSupport BRIVOBEXOpennessSupport { get; set; }

    public string Text { get; set; }

    public override void Import(XmlReader xmlReader, string parentUId) {
      bool outIsUIdDefined = false;
      int outUId = 0;
      string outText = string.Empty;
      Import(xmlReader, BRIVOBEXOpennessSupport, this.Language, parentUId, ref outIsUIdDefined, ref outUId, ref outText);
      this.IsUIdDefined = outIsUIdDefined;
      this.UId = outUId;
      this.Text = outText;
    }

    public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags) {
      Export(xmlWriter, this, this.Language);
    }

    /// <summary>
    /// Checks run in this order: null reader, BRIVOBEX support, base UId, then the text and its
    /// validation.
    /// </summary>
    internal static void Import(XmlReader xmlReader, ISCLOpennessSupport IECPLOpnsS, ProgrammingLanguage language, string parentUId, ref bool outIsUIdDefined, ref int outUId, ref string outText) {
      if (xmlReader == null) {
        throw new ArgumentNullException("xmlReader");
      }

      if (language == ProgrammingLanguage.BRIVOBEX && IECPLOpnsS==null) {
        throw new BlockLogicException("BRIVOBEX Import require ISCLOpennessSupport instance!");
      }

      GeneralAttributesOpns.Import(xmlReader, parentUId, ref outIsUIdDefined, ref outUId);
      // Once the token has its own UId, error messages name that UId instead of the parent's.
      if (outIsUIdDefined) {
        parentUId = outUId.ToString();
      }
      outText = xmlReader.GetAttribute(FBTAttributeNames.Text);

      // GetAttribute gives null for a missing attribute, so an absent Text and an empty Text are
      // both rejected here.
      if (string.IsNullOrEmpty(outText)) {
        throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingText", "Token", parentUId);
      }
      // When BRIVOBEX support is given, it decides which token texts are valid; otherwise only
      // multi-line text is checked for.
      if (IECPLOpnsS != null) {
        if (!IECPLOpnsS.IsValidTokenText(outText)) {
          throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedToken", parentUId);
        }
      }
      else
        OpnsStaticHelper.CheckForMultiLineText(outText, FBTAttributeNames.Text, "Token", parentUId);
    }

    public static TokenAttributesOpns Fill(TokenBase token) {
      if (token == null) {
        throw new ArgumentNullException("token");
      }      
      // The token's Value becomes the text, and its UId goes through the same zero rule as the
      // overload below.
      return Fill(token.Value, token.UId);
    }

    public static TokenAttributesOpns Fill (string text, int uid = 0) {
      TokenAttributesOpns attributes = new TokenAttributesOpns();
      // The assignment inside the condition sets the flag: Fill("A", 17) gives a defined UId of
      // 17, while Fill("A") leaves the UId undefined and at its default.
      if (attributes.IsUIdDefined = (uid != 0)) {
        attributes.UId = uid;
      }
      attributes.Text = text;
      return attributes;
    }

    /// <summary>
    /// With the default Undefined language the UId is written; it is left out only for LAD.
    /// </summary>
    public static void Export(XmlWriter xmlWriter, TokenAttributesOpns attributes, ProgrammingLanguage language = ProgrammingLanguage.Undefined) {
      if (xmlWriter == null) {
        throw new ArgumentNullException("xmlWriter");
      }
      if (attributes == null) {
        throw new ArgumentNullException("attributes");
      }
      // The export enforces the same rule as the import: a token must have non-empty text.
      if (string.IsNullOrEmpty(attributes.Text)) {
        throw new InvalidOperationException("No Text defined for Token");
      }
      xmlWriter.WriteAttributeString(FBTAttributeNames.Text, attributes.Text.ToString());

      // UId of collection should not be exported for LAD (since UId is only for Networks and should be unique per code block).
      if (attributes.IsUIdDefined && language!=ProgrammingLanguage.LAD) {
        xmlWriter.WriteAttributeString(FBTAttributeNames.UId, attributes.UId.ToString());
      }

    }

    public override bool Equals(object obj, bool isImport) {
      TokenAttributesOpns objOpns = obj as TokenAttributesOpns;

      if (objOpns == null) {
        return false;
      }
      // The result starts from the base comparison and can only be turned to false by the checks
      // below.
      bool isEqual = base.Equals(obj);

      // A null text matches only a null text: null against "A" is false, and null against null
      // keeps the base result.
      if ((Text == null) && (objOpns.Text != null)) {
        isEqual = false;
      }
      if (Text != null) {
        isEqual = isEqual && (Text.Equals(objOpns.Text));
      }

      isEqual = isEqual && (Language.Equals(objOpns.Language));
      return isEqual;
    }

    public override bool Equals(object obj) {
      return Equals(obj, false);
    }

    /// <summary>
    /// Text and Language do not enter the hash; only the base state does.
    /// </summary>
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    public override object Clone() {
      return new TokenAttributesOpns(this);
    }
  }
}
