using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The context a lean provider is asked in: the type asked for and the arguments the caller gave, by name.</summary>
    public class LeanProviderContext : ILeanProviderContext
    {
        private readonly IDictionary<string, object> m_Arguments;

        public LeanProviderContext(Type type, IDictionary<string, object> arguments)
        {
            Type = type;
            m_Arguments = arguments ?? new Dictionary<string, object>();
        }

        public Type Type { get; }

        public bool TryGetArgument<T>(string argumentName, out T value)
        {
            if (argumentName != null && m_Arguments.TryGetValue(argumentName, out object argument) && argument is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
