/*
 * Carries an element name and text for the XML walker. Each read of Element returns a new
 * NotSupportedException holding the name, without throwing it.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.SemanticAwareNetReader
{
    internal class XmlWalkerElement : IXmlWalkerElement
    {
        public string Name { get; }
        public string Text { get; }

        public object Element => new NotSupportedException(Name);

        public XmlWalkerElement(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }
}
