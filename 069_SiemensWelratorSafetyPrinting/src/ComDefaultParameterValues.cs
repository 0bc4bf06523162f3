using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Stores default parameter value definitions
    /// </summary>
    public class ComDefaultParameterValues
    {
        /// <summary>
        /// Keys are compared case-sensitively, so "id" does not match "ID".
        /// </summary>
        readonly Dictionary<string, string> m_DefaultParameterValues;

        public ComDefaultParameterValues()
        {
            m_DefaultParameterValues = new Dictionary<string,string>();
            m_DefaultParameterValues.Add("ID", "0");
            m_DefaultParameterValues.Add("R_ID", "0");
            m_DefaultParameterValues.Add("TIMEOUT", "T#0ms");
            m_DefaultParameterValues.Add("DP_DP_ID", "0");
            m_DefaultParameterValues.Add("LADDR", "0");
        }

        /// <summary>
        /// Returns the default value as string for a given parameter
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <returns>Default value as string</returns>
        public string GetDefaultValueForParameter(string name)
        {
            // Only the five names added in the constructor are known; any other name, including
            // differently cased ones, throws instead of returning a default.
            if (m_DefaultParameterValues.ContainsKey(name))
            {
                return m_DefaultParameterValues[name];
            }
            // An unknown name is treated as an error rather than given a blank default.
            throw new ArgumentException(string.Format(
                "The given parameter name '{0}' is not listed in the default parameter values dictionary!", name));
        }
    }
}
