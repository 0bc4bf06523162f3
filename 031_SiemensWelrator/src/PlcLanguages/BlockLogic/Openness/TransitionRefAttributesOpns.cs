/*
 * Holds the number of a referenced transition and converts it between an XML attribute and an int.
 * Import reads and validates the attribute, Fill builds an instance from a number, and Export
 * writes the number back as the same attribute.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
  public class TransitionRefAttributesOpns {

    public int Number { get; set; }

    public static TransitionRefAttributesOpns Import(XmlReader xmlReader, string parentUId) {
      if (xmlReader == null) {
        throw new ArgumentNullException("xmlReader");
      }

      TransitionRefAttributesOpns transitionRefAttributesOpns = new TransitionRefAttributesOpns();

      string number = xmlReader.GetAttribute(OpennessAttributeNames.Number);
      // From here on, errors report the number string as their context instead of the caller's
      // parentUId.
      parentUId = number;
      if (string.IsNullOrEmpty(number)) {
        throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", OpennessAttributeNames.Number, OpennessAttributeNames.TransitionRef, parentUId);
      }

      int numberInt;
      // The attribute must parse as an int: "12" and "-3" are accepted, while "1.5" and "abc" go
      // to the wrong-type error.
      if (!int.TryParse(number, out numberInt)) {
        OpnsStaticHelper2.ThrowWrongTypeException(OpennessAttributeNames.Number, typeof(int).ToString(), number,"");
      }
      transitionRefAttributesOpns.Number = numberInt;
      return transitionRefAttributesOpns;
    }

    public static TransitionRefAttributesOpns Fill(int number) {
      TransitionRefAttributesOpns transitionRefAttrOpns = new TransitionRefAttributesOpns();
      transitionRefAttrOpns.Number = number;     
      return transitionRefAttrOpns;
    }

    public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, TransitionRefAttributesOpns transitionRefAttributeOpns) {
      if (xmlWriter == null) {
        throw new ArgumentNullException("xmlWriter");
      }
      if (transitionRefAttributeOpns == null) {
        throw new ArgumentNullException("transitionRefAttributeOpns");
      }
      // The number is written with its default ToString form, the same form Import parses.
      xmlWriter.WriteAttributeString(OpennessAttributeNames.Number, transitionRefAttributeOpns.Number.ToString());
    }

  }
}
