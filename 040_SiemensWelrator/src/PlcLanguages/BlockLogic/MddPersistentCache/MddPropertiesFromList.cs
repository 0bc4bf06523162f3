/*
 * Holds a fixed list of MDD properties together with their config type name and version, and
 * answers lookups by name through a dictionary built from that list on the first lookup.
 */
using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    internal class MddPropertiesFromList : IMddPropertiesInternal
    {
        #region Construction

        /// <summary>
        /// All three arguments are required; the list is stored as given, without copying.
        /// </summary>
        public MddPropertiesFromList(string configObjectTypeName, DlcVersion configObjectTypeVersion, IReadOnlyList<MddPropertyInternal> mddProperties)
        {
            if (configObjectTypeName == null)
            {
                throw new ArgumentNullException(nameof(configObjectTypeName));
            }
            if (configObjectTypeVersion == null)
            {
                throw new ArgumentNullException(nameof(configObjectTypeVersion));
            }
            if (mddProperties == null)
            {
                throw new ArgumentNullException(nameof(mddProperties));
            }

            ConfigObjectTypeName = configObjectTypeName;
            ConfigObjectTypeVersion = configObjectTypeVersion;
            Properties = mddProperties;
        }

        #endregion

        #region IMddProperties Members

        public string ConfigObjectTypeName { get; }
        public DlcVersion ConfigObjectTypeVersion { get; }

        public IReadOnlyList<MddPropertyInternal> Properties { get; }

        /// <summary>
        /// The first call builds m_Name2Property from Properties, keyed by Name; ToDictionary
        /// throws if two properties share a name, and because the field then stays null, each later
        /// call throws again. A name that is not found gives false and a null value.
        /// </summary>
        public bool TryGetValue(string propertyName, out string propertyValue)
        {
            if (m_Name2Property == null)
            {
                m_Name2Property = Properties.ToDictionary(p => p.Name);
            }

            if (m_Name2Property.TryGetValue(propertyName, out var mddProperty))
            {
                propertyValue = mddProperty.Value;
                return true;
            }
            else
            {
                propertyValue = null;
                return false;
            }
        }

        #endregion

        #region Data / Services

        /// <summary>
        /// Null until the first TryGetValue; after that it is a snapshot of Properties and is never
        /// rebuilt.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, MddPropertyInternal> m_Name2Property;

        #endregion
    }
}
