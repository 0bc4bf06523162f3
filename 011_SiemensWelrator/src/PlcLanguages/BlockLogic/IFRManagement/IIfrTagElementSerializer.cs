/*
 * Writes a sequence of tags as elements into an XML writer supplied by the caller.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    internal interface IIfrTagElementSerializer
    {
        void WriteTags(XmlWriter writer, IEnumerable<IBLTag> tagList);
    }
}
