using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
    /// <summary>
    /// This class provides symbolic data and methods for PL Simulation display generation.
    /// SplTypeInfo uses a SymbolicTypeInfo member to provide name translation support.
    /// </summary>
    internal class SymbolicTypeInfo : ISymbolicTypeInfoInternal
    {
        private INamedValueType m_NamedValueType;
        /// <summary>
        /// null means not built yet. An empty dictionary means translation is off or was abandoned,
        /// and then every lookup returns null.
        /// </summary>
        private Dictionary<long, string> m_Names;

        /// <summary>
        /// Creates an instance of the SymbolicTypeInfo class.
        /// </summary>
        /// <param name="namedValueType">The source NamedValueType</param>
        public SymbolicTypeInfo(INamedValueType namedValueType)
        {
            m_NamedValueType = namedValueType;
            m_Names = null;         // deferred initialization
        }

        /// <summary>
        /// Return the NamedValueType of this instance.
        /// </summary>
        public INamedValueType NamedValueType
        {
            get { return m_NamedValueType; }
        }

        /// <summary>
        /// Initializes the translation support with a specified NamedValueType or with the NamedValueType instance which was defined in the constructor.
        /// </summary>
        /// <param name="newNamedValueType">If parameter is specified then this NamedValueType is used, otherwise the current NamedValueType is used.</param>
        public void InitializeTranslation(INamedValueType newNamedValueType = null)
        {
            if (newNamedValueType != null)
            {
                m_NamedValueType = newNamedValueType;
            }
            // Drops the cached names so the next lookup rebuilds them from the current named value
            // type.
            m_Names = null; // deferred initialisation
        }

        /// <summary>
        /// Switch off translation support.
        /// </summary>
        public void DisableTranslation()
        {
            // An empty dictionary, not null, so Init is never triggered and lookups return null
            // until InitializeTranslation is called.
            m_Names = new Dictionary<long, string>();
        }

        /// <summary>
        /// Get the fully qualified name for the specified key.
        /// </summary>
        /// <param name="key">The key value</param>
        public string ToFullQualifiedName(long key)
        {
            if (m_Names == null)
            {
                Init();
            }
            return GetTranslationString(key, String.Empty);
        }

        /// <summary>
        /// Get the TypeValue name for the specified key.
        /// </summary>
        /// <param name="key">The key value</param>
        public string ToTypeValueName(long key)
        {
            if (m_Names == null)
            {
                Init();
            }
            return GetTranslationString(key, ".");
        }

        /// <summary>
        /// Get the VaueName for the specified key.
        /// </summary>
        /// <param name="key">The key value</param>
        public string ToValueName(long key)
        {
            if (m_Names == null)
            {
                Init();
            }
            return GetTranslationString(key, "#");
        }

        /// <summary>
        /// create names dictionary.
        /// </summary>
        private void Init()
        {
            m_Names = new Dictionary<long, string>();
            // Entries look like "Ns.Type#Value". For example, Namespace "A", Name "Color" and
            // value "Red" give "A.Color#Red", assuming the namespace utility joins the parts with
            // a dot.
            var shortPrefix = NamespaceUtilities.GetFullyQualifiedName(m_NamedValueType.Name, m_NamedValueType.Namespace ?? String.Empty) + "#";

            foreach (var value in m_NamedValueType.NamedValues)
            {
                // Named values with non-numeric constants are skipped and get no entry.
                var numericValue = value.Value as INumericConstantValueInfo;
                if (numericValue != null)
                {
                    // Signed values are reinterpreted bitwise through ulong, so a signed -1 and an
                    // unsigned 0xFFFFFFFFFFFFFFFF share the key -1.
                    var key = (long)(numericValue.IsSignedValue ? (ulong)numericValue.SignedValue64 : numericValue.UnsignedValue64);

                    var value2 = shortPrefix + value.Name;

                    // A duplicate key would make the translation ambiguous, so the whole table is
                    // cleared and translation for this type is abandoned.
                    if (!m_Names.ContainsKey(key))
                    {
                        m_Names.Add(key, value2);
                    }
                    else
                    {
                        m_Names.Clear();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Get the name for the <paramref name="key"/> from the name dictionary.
        /// </summary>
        /// <param name="key">The key value</param>
        /// <param name="separationCharacter">The character which determine the begin of the string which should be returned. If the string is empty the name must be returned.</param>
        private string GetTranslationString(long key, string separationCharacter)
        {
            string name;
            if (m_Names.TryGetValue(key, out name))
            {
                // Returns the text after the last separator: "#" gives "Red", "." gives
                // "Color#Red", and an empty separator gives the full name. If the separator is
                // missing, the full name is returned.
                if (separationCharacter.Length > 0)
                {
                    var index = name.LastIndexOf(separationCharacter, StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        return name.Substring(index + 1);
                    }
                }
                return name;
            }
            // null, not empty, signals that the key has no name.
            return null;
        }
    }
}
