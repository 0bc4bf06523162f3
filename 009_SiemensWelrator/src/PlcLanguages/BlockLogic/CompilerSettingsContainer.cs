using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compiler settings of one block (<see cref="Block.GetCompilerSettings"/>). Export reads them as one
    /// text (<see cref="Read"/>), import stores that text back (<see cref="Store"/>); the block drops the
    /// container when it is disposed. The text is XML, one Setting element (Key, Value) per setting; the
    /// values are read from it and written back into it.
    /// </summary>
    internal sealed class CompilerSettingsContainer : ICompilerSettings
    {
        private const string c_TargetKey = "Target.Family";

        private readonly Block m_Block;
        private string m_Settings;
        private Dictionary<string, string> m_Values;

        public CompilerSettingsContainer(Block block)
        {
            m_Block = block;
        }

        /// <summary>The block whose settings these are.</summary>
        public Block Block => m_Block;

        IBlock ICompilerSettings.Block => m_Block;

        /// <summary>The settings as one text, or null when none were stored.</summary>
        public string Read()
        {
            return m_Settings;
        }

        /// <summary>Stores the settings text (as an import reads it).</summary>
        public void Store(string settings)
        {
            m_Settings = settings;
            m_Values = null;
        }

        /// <summary>
        /// Called when the block's source changed. The stored text is the container's only state, so
        /// there is no derived data to rebuild.
        /// </summary>
        public void RefreshCache()
        {
        }

        public string Get(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : null;
        }

        public void Set(string key, string value)
        {
            Values[key] = value;
        }

        public void Delete(string key)
        {
            foreach (string name in Values.Keys.Where(name => name == key || name.StartsWith(key + ".", StringComparison.Ordinal)).ToList())
            {
                Values.Remove(name);
            }
        }

        public void ReadXml()
        {
            m_Values = null;
        }

        public void WriteXml()
        {
            m_Settings = new XElement("CompilerSettings",
                Values.Select(entry => new XElement("Setting", new XAttribute("Key", entry.Key), new XAttribute("Value", entry.Value ?? string.Empty)))).ToString();
        }

        public bool CheckTarget()
        {
            return Get(c_TargetKey) == TargetFamily;
        }

        public void UpdateTarget()
        {
            Set(c_TargetKey, TargetFamily);
            WriteXml();
        }

        private string TargetFamily => m_Block.PLC.IsClassicPLC ? "Classic" : "Plus";

        private Dictionary<string, string> Values
        {
            get
            {
                if (m_Values == null)
                {
                    m_Values = string.IsNullOrEmpty(m_Settings)
                        ? new Dictionary<string, string>()
                        : XElement.Parse(m_Settings).Elements("Setting").ToDictionary(setting => (string)setting.Attribute("Key"), setting => (string)setting.Attribute("Value"));
                }
                return m_Values;
            }
        }
    }
}
