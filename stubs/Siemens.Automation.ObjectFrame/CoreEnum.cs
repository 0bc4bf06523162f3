// Stand-in for the host framework: Siemens.Automation.ObjectFrame class CoreEnum, the value of an enumeration attribute as
// the object frame hands it out in query results: the name of the enumeration value.
namespace Siemens.Automation.ObjectFrame
{
    public class CoreEnum
    {
        private readonly string m_Value;

        public CoreEnum(string value)
        {
            m_Value = value;
        }

        /// <summary>The name of the enumeration value.</summary>
        public string GetValue()
        {
            return m_Value;
        }

        public override string ToString()
        {
            return m_Value;
        }
    }
}
