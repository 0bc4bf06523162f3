/*
 * Holds an attribute name and a value transformed once at construction, for example by
 * NormalizeGateValue. Without a transform the raw value is kept, and a transform that returns null
 * also falls back to the raw value.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.SemanticAwareNetReader
{
    internal class XmlWalkerAttribute : IXmlWalkerAttribute
    {
        private readonly Func<string, string> m_ValueTransformationFunc;

        public string Name { get; }
        public string Value { get; }

        public XmlWalkerAttribute(string name, string value, Func<string, string> valueTransformationFunc = null)
        {
            m_ValueTransformationFunc = valueTransformationFunc;
            Name = name;
            Value = valueTransformationFunc?.Invoke(value) ?? value;
        }
    }
}
