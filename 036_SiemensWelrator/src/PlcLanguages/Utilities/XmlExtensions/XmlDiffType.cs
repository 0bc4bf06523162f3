/*
 * Kinds of difference passed to an XmlDiffHandler: node type, outer XML, names, attribute values,
 * surplus or missing attributes, child count.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions
{
  public enum XmlDiffType
  {
    NodeType,                
    OuterXml,                
    AttributeName,           
    AttributeValue,          
    ElementName,             
    AttributeSurplus,        
    AttributeMissing,        
    NumberOfChildren
  }
}
