// Stands in for the host framework's Siemens.Automation.Features.FeatureAwareXmlReader: a reader that leaves out the
// named elements the current feature set switches off. The stand-in's feature set switches none on or off by element,
// so every element is read.
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Automation.Features
{
    public static class FeatureAwareXmlReader
    {
        public static XmlReader Create(XmlReader reader, IFeatureSet featureSet, ISet<string> featureAwareElements) => reader;
    }
}
