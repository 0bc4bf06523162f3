/*
 * Represents a reference to a transition as a connectable node in XML. Import reads the attributes
 * from the reader's current element, Fill takes the number of a domain transition, and Export
 * writes a TransitionRef element that wraps the number attribute.
 */
using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
  public class TransitionRefOpns : IConnectableOpns {

    /// <summary>
    /// Reads through Attributes, so Attributes must be set before Number is used.
    /// </summary>
    public int Number { get { return Attributes.Number; } }

    /// <summary>
    /// A transition reference always reports itself as a transition node.
    /// </summary>
    public ConnectionNodeType NodeType {
      get {
        return ConnectionNodeType.Transition;
      }
    }

    public TransitionRefAttributesOpns Attributes { get; set; }
    public static TransitionRefOpns Import(XmlReader xmlReader, string parentUId) {
      if (xmlReader == null) {
        throw new ArgumentNullException("xmlReader");
      }

      // MoveToContent skips whitespace, comments and similar nodes, so the attributes are read
      // from the element itself.
      xmlReader.MoveToContent();
      TransitionRefOpns transition = new TransitionRefOpns();
      transition.Attributes = TransitionRefAttributesOpns.Import(xmlReader, parentUId);
      return transition;
    }

    public static TransitionRefOpns Fill (ITransition transition) {
      //Validation of transition
      if (transition == null) {
        throw new ArgumentNullException("transition");
      }

      //Creating TransitionRefOpns
      TransitionRefOpns transitionRefOpns = new TransitionRefOpns();
      // Only the transition's number is carried over into the reference.
      transitionRefOpns.Attributes = TransitionRefAttributesOpns.Fill(transition.Number);     

      return transitionRefOpns;
    }

    public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, TransitionRefOpns transitionRefOpns) {
      //validation
      if (xmlWriter == null) {
        throw new ArgumentNullException("xmlWriter");
      }
      if (transitionRefOpns == null) {
        throw new ArgumentNullException("transitionRefOpns");
      }

      // The attributes are written inside their own TransitionRef element, which the attribute
      // exporter does not open.
      xmlWriter.WriteStartElement(OpennessAttributeNames.TransitionRef);
      TransitionRefAttributesOpns.Export(xmlWriter, flags, transitionRefOpns.Attributes);
      xmlWriter.WriteEndElement();
    }

  }
}
