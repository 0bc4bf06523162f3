/*
 * Wraps the view-layout attributes in a ViewInfo element: Import parses them at the reader's
 * current position, and Export writes the element with only the defined attributes inside it.
 */
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
  public class ViewInfoOpns {
    /// <summary>
    /// This method does no null check of its own; a null reader is rejected by the attributes
    /// import.
    /// </summary>
    public static ViewInfoOpns Import(XmlReader xmlReader, string parentUid) {
      ViewInfoOpns viewInfoOpns = new ViewInfoOpns();
      viewInfoOpns.Attributes = ViewInfoAttributesOpns.Import(xmlReader, parentUid);
      return viewInfoOpns;
    }

    /// <summary>
    /// Attributes must be set, because the attribute exporter reads its flags without a null check.
    /// </summary>
    internal static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, ViewInfoOpns viewInfoOpns,  ProgrammingLanguage language = ProgrammingLanguage.Undefined) {
      xmlWriter.WriteStartElement(OpennessAttributeNames.ViewInfo);
      ViewInfoAttributesOpns.Export(xmlWriter, viewInfoOpns.Attributes);
      xmlWriter.WriteEndElement();
    }

    public ViewInfoAttributesOpns Attributes { get; set; }

    public ViewInfoOpns() {

    }
  }
}
