using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Reference;
using Siemens.Automation.CommonServices.PropertyDescription;
using Siemens.Welrator.Lang.BlockLogicInternal.Opns;
using Siemens.Welrator.Lang.BlockLogicInternal.Opns.State;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.ComponentModel;
using Siemens.Automation.HmiManager.ObjectFactory;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.Opns.State;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities.Interface;
using Siemens.Welrator.Lang.OnlineInternal.State;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.CommonServices.OpnsPropertyDescription;
using Siemens.Automation.Basics.GenericUnits;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Dictionary for all available property adapters of a pou.
    /// The properties are lazily created when required.
    /// </summary>
    internal sealed class PropertyAdapterDictionaryCompileUnit : IPropertyAdapterDictionary
    {
        /// <summary>
        /// Container for the available property adapters.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<string, IPropertyAdapter> m_Adapters;
        /// <summary>
        /// Dictionary for compile units. Unlike the datatype dictionary, it has no online flag, so
        /// it starts editable with a read-only count of 0.
        /// </summary>
        private ICompileUnit  m_CompileUnit;

        /// <summary>
        /// Access to the CompileUnit business logic object.
        /// </summary>
        private ICompileUnit CompileUnitBL
        {
            get
            {
                return m_CompileUnit;
            }
        }

        /// <summary>
        /// Container for the available property adapters.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, IPropertyAdapter> Dictionary
        {
            get
            {
                return m_Adapters;
            }
        }
        #region Initialize and Destroy

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterDictionaryCompileUnit"/> class
        /// </summary>
        /// <param name="compileUnit">The business logic object for a compile unit.</param>
        public PropertyAdapterDictionaryCompileUnit(ICompileUnit compileUnit)
        {
            m_CompileUnit = compileUnit;
            m_Adapters = new PEDictionary<string, IPropertyAdapter>();
        }

        #endregion

        #region IPropertyAdapterGroup Members

        /// <summary>
        /// Searches a property adapter with a given name. 
        /// If the property adapter with it does not exist the adapter will instantiated.
        /// </summary>
        /// <param name="attribute">The name of the searched property adapter. Example (see also IPropertyContainer.Properties):PlcLanguages.Blocks.Offline.IBlock.HeaderVersion</param>
        /// <returns>An IPropertyAdapter or null if property adapter for the given name could be found or could be created.</returns>
        internal IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            IPropertyAdapter adapter;

            // Is it already an known adapter ?
            if ( Dictionary.TryGetValue(attribute, out adapter) ) 
            {
                return adapter ;
            }

            // Otherwise we try to create it on first access...
            switch ( attribute )
            {
                // All compile-unit adapters are created writable. Read-only comes only from the
                // count applied below.
                case BlockLogicKeyword.ICOMMON_STRING_XML_SOURCE :
                {
                    adapter = new PropertyAdapterCompileUnit( CompileUnitBL,  BlockLogicKeyword.ICOMMON_STRING_XML_SOURCE, typeof(string), false);
                    break ;
                }
                case BlockLogicKeyword.IPLCHEADER_STRING_EOM_XML_SOURCE:
                {
                        adapter = new PropertyAdapterCompileUnit(CompileUnitBL, BlockLogicKeyword.IPLCHEADER_STRING_EOM_XML_SOURCE, typeof(string), false); break;
                }
                case BlockLogicKeyword.ICOMMON_STRING_LANGUAGE_TYPE :
                {   
                    adapter = new PropertyAdapterCompileUnit( CompileUnitBL,  BlockLogicKeyword.ICOMMON_STRING_LANGUAGE_TYPE, typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), false);
                    break ;
                }

                case BlockLogicKeyword.ICOMPILUINIT_STRING_INDEX :
                {
                    adapter = new PropertyAdapterCompileUnit( CompileUnitBL,  BlockLogicKeyword.ICOMPILUINIT_STRING_INDEX, typeof(int), false);
                    break;
                }

                case BlockLogicKeyword.ICOMPILUINIT_STRING_ADDITIONALINFO :
                {
                    adapter = new PropertyAdapterCompileUnit( CompileUnitBL,  BlockLogicKeyword.ICOMPILUINIT_STRING_ADDITIONALINFO, typeof(string), false);
                    break ;
                }

                case BlockLogicKeyword.ICOMPILUINIT_STRING_NUMERIC_LANGUAGE :
                {
                    adapter = new PropertyAdapterCompileUnit( CompileUnitBL,  BlockLogicKeyword.ICOMPILUINIT_STRING_NUMERIC_LANGUAGE, typeof(int), false);
                    break ;
                }
            } // end switch

            // If we get the adapter we inform him that the dictionary is read only and add him to the dictionary.
            if ( adapter != null )
            {
                // New adapters take on the current read-only count, so one created while read-only
                // is not editable.
                if (m_ReadOnly > 0)
                {
                    (adapter as IIecplPropertyAdapter)?.SetReadOnly(true);
                }
                // Add throws on a duplicate key, but the cache check above returns before reaching
                // it for names already cached.
                Dictionary.Add(attribute, adapter);
            }
            
            return adapter;
        }

        /// <summary>
        /// Sets the states of the properties adapters in readOnly/writable mode.
        /// </summary>
        /// <param name="readOnly">Whether the adapters should be readonly.</param>
        public void SetReadOnly(bool readOnly)
        {
            // Read-only is a nesting count. Every true needs a matching false before the adapters
            // become writable again.
            if (readOnly)
            {
                // Each nested online datatype causes an increment to, ensure readonly state.
                m_ReadOnly++;
            }
            else 
            {
                // Calls with false at zero are ignored, so the count never goes negative.
                if (m_ReadOnly == 0)
                    return;
                else
                    m_ReadOnly--;
            }

            // Adapters are updated only on the 0↔1 transitions. Deeper nesting leaves them as they
            // are.
            if (m_ReadOnly == 0 || m_ReadOnly == 1)
            {
                foreach (IPropertyAdapter adapter in Dictionary.Values)
                {
                    (adapter as IIecplPropertyAdapter)?.SetReadOnly(m_ReadOnly == 1);
                }
            }
        }

        /// <summary>
        /// Get the readonly state.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return m_ReadOnly > 0;
            }
        }

        /// <summary>
        /// Optional event for representing property changes (like BlockProperties of the OPNS data model)
        /// respectively structural changes (tree classifications)
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add 
            { 
                // Not supported, must pull from PAO
            }

            remove
            {
                // Not supported, must pull from PAO
            }
        }

        #endregion
        #region IPropertyAdapterDictionary members

        /// <summary>
        /// Gets a list of the properties names of this container.
        /// </summary>
        public IList<string> Properties
        {
            // The list is a fresh snapshot of the cached keys, so it lists only adapters already
            // created, and changing it does not affect the dictionary.
            get { return m_Adapters.Keys.ToList(); }
        }

        /// <summary>
        /// Get the adapter for the specified attribute name.
        /// Use this to get the adapter for reading and setting attributes.
        /// </summary>
        /// <param name="name">Name of the property to get the adapter for.</param>
        public IPropertyAdapter this[ string name ]
        {
            get
            {
                if ( name == null)
                    throw new ArgumentNullException("name");

                string attribute;
                string prefix;
                int pos = name.LastIndexOf('.');
                // Unlike the datatype dictionary, a name without a usable prefix always returns
                // null. Only prefixed names resolve here.
                if (pos > 0)
                {
                    prefix = name.Substring(0, pos);
                    pos++;
                    attribute = name.Substring(pos, name.Length - pos);
                }
                else
                {
                    return null;
                }

                // The local name is created and cached even when the prefix access is rejected
                // afterwards.
                var candidate = GetOrCreatePropertyAdapter(attribute) as IPropertyAdapterExtend;
                if (candidate != null && candidate.IsAccessValid(prefix))
                    return candidate;

                return null;
            }
        }

        /// <summary>
        /// Fire the PropertyChanged event for all nested property adapters.
        /// </summary>
        public void FireAllPropertyChangedEvent()
        {
            foreach (IPropertyAdapterExtend adapter in Dictionary.Values.OfType<IPropertyAdapterExtend>())
                adapter.FirePropertyChangedEvent(null);
        }

        /// <summary>
        /// Fire the PropertyChanged event for a certain adapter.
        /// Used if a property has multiple accesses and a change is recognized.
        /// </summary>
        /// <param name="attributeSetName">Name of Changed property access.</param>
        /// <param name="attributeName">Logical name of changed property.</param>
        public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            // nothing can change in this property container
        }

        /// <summary>
        /// add the adapter to the dictionary
        /// </summary>
        /// <param name="attributeName">The attribute name for property adapter</param>
        /// <param name="adapter">The property adapter to add</param>
        public void AddAdapter(string attributeName, IPropertyAdapter adapter)
        {
            // This overwrites any cached adapter without applying the read-only count.
            Dictionary[attributeName] = adapter;
        }

        /// <summary>
        /// remove the adapter with a special name
        /// </summary>
        /// <param name="attributeName">The attribute name for property adapter</param>
        public void RemoveAdapter(string attributeName)
        {
            Dictionary.Remove(attributeName);
        }

        /// <summary>
        /// clear all adapter
        /// </summary>
        public void Clear()
        {
            Dictionary.Clear();
        }
        #endregion

        /// <summary>
        /// Empty on purpose: the read-only state here comes only from the SetReadOnly count, with
        /// no per-object check.
        /// </summary>
        public void UpdateReadOnlyStates()
        {
        }

        /// <summary>
        /// This returns only cached adapters and does no prefix resolution, so a dotted name finds
        /// nothing unless it was cached under that exact key.
        /// </summary>
        public IPropertyAdapter TryGetAdapter(string attributeName) => Dictionary.TryGetValue(attributeName);

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return m_Adapters.GetEnumerator();
        }

        #endregion

        private int m_ReadOnly;
    }
}
