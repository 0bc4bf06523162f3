// Stands in for the host framework's documentation service: the settings of one printout by name (IDocumentationAttributes),
// each a value that is read and set (e.g. the options the user selected, "SelectedOptions").
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.Printing.Service
{
    public sealed class DocumentationAttributes : IDocumentationAttributes
    {
        readonly Dictionary<string, Attribute> m_Attributes = new Dictionary<string, Attribute>();

        /// <summary>The setting of the name; a KeyNotFoundException for one not added.</summary>
        public IDocumentationAttribute this[string attributeName] => m_Attributes[attributeName];

        public bool Exists(string attributeName) => m_Attributes.ContainsKey(attributeName);

        public void Add(string attributeName, object value) => m_Attributes.Add(attributeName, new Attribute { Value = value });

        sealed class Attribute : IDocumentationAttribute
        {
            public object Value { get; set; }
        }
    }
}
