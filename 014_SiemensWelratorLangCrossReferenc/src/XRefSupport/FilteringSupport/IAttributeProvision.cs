/*
 * Contract that reads a typed attribute value from an affected object's display information.
 */
using Siemens.Automation.XRef.Data;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
    internal interface IAttributeProvision<T>
    {
        T GetAttributeValue(IDisplayInformation affectedObject);
    }
}
