/*
 * Reports one difference between test and reference XML nodes at the given xpath.
 */
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions
{
  public delegate bool XmlDiffHandler(XmlDiffType diffType, XmlNode nodeTest, XmlNode nodeRef, string xpath, string message, object valueTest, object valueRef);
}
