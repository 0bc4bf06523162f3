using System.Text;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// The attribute order the document factories hand to their builders: the attribute lists as <see cref="AttributeOrder"/>
    /// writes them, indented by the level given where an indent is asked for, else not at all.
    /// </summary>
    internal sealed class AscendingAttributeOrder : IAttributeOrder
    {
        public string PrepareAttributesInAscendingOrder(PEDictionary<string, string> attributeDictionary, bool isIndentRequired = false, int indentationLevel = 1)
        {
            return AttributeOrder.PrepareAttributesInAscendingOrder(attributeDictionary, isIndentRequired ? indentationLevel : 0);
        }

        public void Indent(StringBuilder content, int indentationLevel = 1)
        {
            AttributeOrder.Indent(content, indentationLevel);
        }

        /// <summary>As <see cref="PrepareAttributesInAscendingOrder"/>, in the data blocks' layout (which every data block attribute list takes).</summary>
        public string DataBlockPrepareAttributesInAscendingOrder(PEDictionary<string, string> attributeDictionary, bool isIndentRequired = false, int indentationLevel = 1, bool isDataBlockAttribute = false)
        {
            return AttributeOrder.DataBlockPrepareAttributesInAscendingOrder(attributeDictionary, isIndentRequired ? indentationLevel : 0);
        }

        public void DataBlockIndent(StringBuilder content, int indentationLevel = 1)
        {
            AttributeOrder.Indent(content, indentationLevel);
        }
    }
}
