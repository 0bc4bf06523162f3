// Stands in for the host framework's Siemens.Automation.Basics.Collections class PESharedStringTable, as the PLC languages name it: hands out one shared instance per distinct string, so strings read many times are held once.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections
{
    public class PESharedStringTable
    {
        private readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>();

        /// <summary>The table's instance equal to <paramref name="value"/> (added on first use); null stays null.</summary>
        public string ShareString(string value)
        {
            if (value == null)
            {
                return null;
            }
            lock (m_Strings)
            {
                string shared;
                if (!m_Strings.TryGetValue(value, out shared))
                {
                    m_Strings.Add(value, value);
                    shared = value;
                }
                return shared;
            }
        }
    }
}
