/*
 * Collects graphic file names per item kind and writes them as XML: a reference block for one item
 * and a list of all graphics. Items must be added before either writer runs, since both write
 * nothing for ids not yet added.
 */
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
  internal class GsdGraphics
  {
    private readonly IDictionary<string, string> m_GraphicsDict;

    /// <summary>
    /// Gives each item kind a fixed number, used both as a reference's GraphicItemTarget and as a
    /// list entry's ID, which links the two. An added id that is not a key here makes both writers
    /// throw KeyNotFoundException.
    /// </summary>
    private readonly IDictionary<string, string> m_Mapping;

    public GsdGraphics()
    {
      m_GraphicsDict = new Dictionary<string, string>();
      m_Mapping = new Dictionary<string, string>
      {
        { "DeviceAccessPointItem", "1" }, { "ModuleItem", "2" }, { "PortSubmoduleItem", "3" }, { "InterfaceSubmoduleItem", "4" }
      };
    }

    public void CreateGraphicItemXml(string id, XmlWriter writer)
    {
      if (!m_GraphicsDict.ContainsKey(id))
      {
        return;
      }

      writer.WriteStartElement("Graphics");
      writer.WriteStartElement("GraphicItemRef");
      writer.WriteAttributeString("Type", "DeviceSymbol");
      writer.WriteAttributeString("GraphicItemTarget", m_Mapping[id]);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    public void CreateGraphicsListXml(XmlWriter writer)
    {
      if (m_GraphicsDict.Count == 0)
      {
        return;
      }

      writer.WriteStartElement("GraphicsList");
      foreach (string id in m_GraphicsDict.Keys)
      {
        writer.WriteStartElement("GraphicItem");
        writer.WriteAttributeString("ID", m_Mapping[id]);
        writer.WriteAttributeString("GraphicFile", m_GraphicsDict[id]);
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    public void AddGraphicItem(string id, string value)
    {
      // The first value stored for an id is kept. Null or empty values are dropped, so that item
      // gets no Graphics element.
      if (m_GraphicsDict.ContainsKey(id) || string.IsNullOrEmpty(value))
      {
        return;
      }

      m_GraphicsDict.Add(id, value);
    }
  }
}
