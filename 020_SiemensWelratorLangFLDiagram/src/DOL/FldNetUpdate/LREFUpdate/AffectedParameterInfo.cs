/*
 * Holds one actual parameter of a function or function block call as a plain mutable record: its
 * position, its name and its value as text. ToString prints all three in one line.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    internal class AffectedParameterInfo
    {
        private string m_Parameter;
        private string m_Value;
        /// <summary>
        /// Starts at -1 so that an object built with the parameterless constructor can be told
        /// apart from one at position 0. The index is never range-checked.
        /// </summary>
        private int m_ZeroBasedIndex = -1;

        public AffectedParameterInfo()
        {
        }

        public AffectedParameterInfo(int zeroBasedIndex, string parameter, string value)
            : this()
        {
            ZeroBasedIndex = zeroBasedIndex;
            Parameter = parameter;
            Value = value;
        }

        // Parameter as string
        public string Parameter
        {
            get { return m_Parameter; }
            set { m_Parameter = value; }
        }

        // Value as string
        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        // Position in function / function block call
        public int ZeroBasedIndex
        {
            get { return m_ZeroBasedIndex; }
            set { m_ZeroBasedIndex = value; }
        }

        public override string ToString()
        {
            // For index 2, parameter "IN" and value "5" this yields: Index: 2, Name: 'IN', Value:
            // '5'.
            return string.Format("Index: {0}, Name: '{1}', Value: '{2}'", ZeroBasedIndex, Parameter, Value);
        }
    }
}
