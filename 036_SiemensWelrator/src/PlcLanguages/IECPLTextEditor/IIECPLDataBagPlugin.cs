/*
 * Gets, sets and removes string attribute values keyed by attribute id.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.IECPLTextEditor
{
    public interface IIECPLDataBagPlugin
    {
        string GetAttributeValue(String attributeID);
        void SetAttributeValue(String attributeID, String attributeValue);
        void RemoveAttribute(String attributeID);
    }
}
