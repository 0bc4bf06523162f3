// Stands in for the host framework's Siemens.Automation.YamlDotNetAdapter class YamlParser, as the PLC languages name it:
// reads and writes YAML documents with YamlDotNet, the names of members mapped by the alias lookup it is given.
using System;
using YamlDotNet.Serialization;

namespace Siemens.Automation.YamlDotNetAdapter
{
    public class YamlParser
    {
        private readonly INamingConvention m_NamingConvention;

        public YamlParser()
            : this(value => value)
        {
        }

        public YamlParser(Func<string, string> aliasLookup)
        {
            m_NamingConvention = new AliasNamingConvention(aliasLookup ?? (value => value));
        }

        public T Deserialize<T>(string input)
        {
            return new DeserializerBuilder().WithNamingConvention(m_NamingConvention).Build().Deserialize<T>(input);
        }

        public string Serialize<T>(T objectInstance)
        {
            return new SerializerBuilder().WithNamingConvention(m_NamingConvention).Build().Serialize(objectInstance, typeof(T));
        }

        private sealed class AliasNamingConvention : INamingConvention
        {
            private readonly Func<string, string> m_AliasLookup;

            public AliasNamingConvention(Func<string, string> aliasLookup)
            {
                m_AliasLookup = aliasLookup;
            }

            public string Apply(string value) => m_AliasLookup(value);

            public string Reverse(string value) => value;
        }
    }
}
