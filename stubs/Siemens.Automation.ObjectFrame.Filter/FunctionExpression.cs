// Stands in for the host framework's object frame queries: a named function of its arguments. Known: "Equals" and
// "Contains" (text of the first argument compared with the second; a third true ignores case), and "IsLinked".
using System;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class FunctionExpression : FilterExpression
    {
        readonly string m_Name;
        readonly FilterExpression[] m_Arguments;

        FunctionExpression(string name, FilterExpression[] arguments)
        {
            m_Name = name;
            m_Arguments = arguments;
        }

        public static FunctionExpression Create(string name, params FilterExpression[] arguments) => new FunctionExpression(name, arguments);

        internal override object Evaluate(ICoreObject coreObject, IDictionary<string, object> parameters)
        {
            // "IsLinked" (any case): whether the object's link through the relation (second argument) leads to the third.
            if (string.Equals(m_Name, "ISLINKED", StringComparison.OrdinalIgnoreCase))
            {
                var source = m_Arguments[0].Evaluate(coreObject, parameters) as ICoreObject;
                object relation = m_Arguments[1].Evaluate(coreObject, parameters);
                return source != null && relation is Meta.RelationId relationId
                       && Equals(source.GetLinkedObject(relationId), m_Arguments[2].Evaluate(coreObject, parameters));
            }
            string text = m_Arguments[0].Evaluate(coreObject, parameters) as string;
            string other = m_Arguments[1].Evaluate(coreObject, parameters) as string;
            var comparison = m_Arguments.Length > 2 && Equals(m_Arguments[2].Evaluate(coreObject, parameters), true) ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            switch (m_Name)
            {
                case "Equals": return string.Equals(text, other, comparison);
                case "Contains": return text != null && other != null && text.IndexOf(other, comparison) >= 0;
                default: throw new NotSupportedException("query function " + m_Name);
            }
        }
    }
}
