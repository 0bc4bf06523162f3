/*
 * Collects template parameters into six lists. Each Add method appends a name and its value
 * together, so every paired list keeps the same length and order. Build copies all lists into new
 * arrays for a TemplateParameterNamesAndValues, so later Adds do not change an instance that was
 * already built. The builder can keep growing and build again.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public sealed class TemplateParameterNamesAndValuesBuilder
    {
        readonly List<string> m_TypeNames = new List<string>();
        readonly List<ISplSwType> m_TypeValues = new List<ISplSwType>();
        readonly List<string> m_OperationNames = new List<string>();
        readonly List<string> m_OperationValues = new List<string>();
        readonly List<string> m_CardinalityNames = new List<string>();
        readonly List<int> m_CardinalityValues = new List<int>();

        /// <summary>
        /// Adding the same name twice keeps both entries.
        /// </summary>
        public void AddTemplateType(string typeName, ISplSwType typeValue)
        {
            m_TypeNames.Add(typeName);
            m_TypeValues.Add(typeValue);
        }

        public void AddTemplateOperation(string operationName, string operationValue)
        {
            m_OperationNames.Add(operationName);
            m_OperationValues.Add(operationValue);
        }

        public void AddTemplateCardinality(string cardinalityName, int cardinalityValue)
        {
            m_CardinalityNames.Add(cardinalityName);
            m_CardinalityValues.Add(cardinalityValue);
        }

        /// <summary>
        /// With nothing added, the result has six zero-length arrays, like Empty, but is a separate
        /// object.
        /// </summary>
        public TemplateParameterNamesAndValues Build()
        {
            return new TemplateParameterNamesAndValues(
                m_TypeNames.ToArray(),
                m_TypeValues.ToArray(),
                m_OperationNames.ToArray(),
                m_OperationValues.ToArray(),
                m_CardinalityNames.ToArray(),
                m_CardinalityValues.ToArray());
        }
    }
}
