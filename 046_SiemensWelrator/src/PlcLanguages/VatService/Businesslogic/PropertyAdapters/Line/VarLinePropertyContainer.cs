/*
 * Keeps one property adapter per supported property name for a single line, created through the
 * given factory when the container is built. While ObjectChanged has subscribers, the container
 * listens to every adapter's PropertyChanged. When one adapter reports a change, the container
 * notifies the adapters of the properties that depend on it and then raises ObjectChanged with
 * those names. ResetAndUpdatePropertyAdapter lets the model side refresh one adapter by its model
 * attribute name, which is first translated to the adapter's property name.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
    internal class VarLinePropertyContainer : IVarLinePropertyContainer
    {
        #region private member
        /// <summary>
        /// Keyed by property name and filled once in the constructor, so Properties and the indexer
        /// always see the same set.
        /// </summary>
        private readonly Dictionary<string, IVarLinePropertyAdapter> m_PropertyAdapter;
        private event EventHandler m_ObjectChangedEvent4PropertyContainer;
        private IVarLinePropertyAdapterFactory Factory { get; }
        /// <summary>
        /// Set while dependent adapters are being notified. PropertyChanged events raised during
        /// that pass return early, so a change spreads only one level instead of looping, for
        /// example TagName updating Address, which would otherwise update TagName again.
        /// </summary>
        private bool m_UpdateDependingPropertyAdaptersInProgress;
        #endregion

        #region public methods
        /// <summary>
        /// Both arguments are required. The adapters are created here at once, so the factory must
        /// be able to serve every supported name at construction.
        /// </summary>
        public VarLinePropertyContainer(IVarLineInternal line, IVarLinePropertyAdapterFactory factory)
        {
            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_PropertyAdapter = new Dictionary<string, IVarLinePropertyAdapter>();
            Factory = factory;
            CreateVarLinePropertyAdapters(line);
        }

        public IList<string> Properties
        {
            // Returns a copy of the keys, so callers can change the list without touching the
            // container.
            get { return new List<string>(m_PropertyAdapter.Keys); }
        }

        IPropertyAdapter IPropertyContainer.this[string name] => this[name];

        public IVarLinePropertyAdapter this[string name]
        {
            get
            {
                // An unknown name gives null rather than throwing.
                return m_PropertyAdapter.TryGetValue(name, out var propertyAdapter) ? propertyAdapter : null;
            }
        }

        public event EventHandler ObjectChanged
        {
            // Adapters are subscribed only when the first handler arrives, so each adapter holds
            // one subscription however many handlers attach. Null handlers are ignored.
            add
            {
                if (value != null)
                {
                    if (m_ObjectChangedEvent4PropertyContainer == null)
                    {
                        foreach (var propertyAdapter in m_PropertyAdapter.Values)
                        {
                            propertyAdapter.PropertyChanged += PropertyAdapterOnPropertyChanged;
                        }
                    }
                    m_ObjectChangedEvent4PropertyContainer += value;
                }
            }
            remove
            {
                if (m_ObjectChangedEvent4PropertyContainer != null)
                {
                    m_ObjectChangedEvent4PropertyContainer -= value;
                }
                // Once the last handler is gone, the container detaches from every adapter and
                // stops reacting to adapter changes.
                if (m_ObjectChangedEvent4PropertyContainer == null)
                {
                    foreach (var propertyAdapter in m_PropertyAdapter.Values)
                    {
                        propertyAdapter.PropertyChanged -= PropertyAdapterOnPropertyChanged;
                    }
                }
            }
        }

        internal void FirePropertyContainerObjectChangedEvent(IEnumerable<string> propertiesToUpdate)
        {
            // Copying to a local keeps the handler from becoming null between the check and the
            // call. propertiesToUpdate is null when the changed property has no dependents.
            var handler = m_ObjectChangedEvent4PropertyContainer;
            if (handler != null)
            {
                handler(this, new VarLinePropertyContainerEventArgs(propertiesToUpdate));
            }
        }

        public void ResetAndUpdatePropertyAdapter(string attribute)
        {
            // get PropertyAdapter name from model attribute name
            attribute = ConvertModelAttributeToPropertyAdapterAttributeId(attribute);

            // A name with no adapter, after translation, is ignored.
            if (!m_PropertyAdapter.ContainsKey(attribute))
            {
                return;
            }

            // Error info is reset before the change is fired, so listeners that read the adapter
            // see the reset state.
            m_PropertyAdapter[attribute].ResetErrorInfoValid();

            m_PropertyAdapter[attribute].FirePropertyChangedEvent();
        }

        public void ResetAndUpdatePropertyAdapters()
        {
            // Refreshes the nine adapters in a fixed order; any name the factory did not create is
            // skipped inside the call.
            ResetAndUpdatePropertyAdapter("TagName");
            ResetAndUpdatePropertyAdapter("Address");
            ResetAndUpdatePropertyAdapter("Format");
            ResetAndUpdatePropertyAdapter("MonitorTrigger");
            ResetAndUpdatePropertyAdapter("ModifyTrigger");
            ResetAndUpdatePropertyAdapter("Comment");
            ResetAndUpdatePropertyAdapter("Value");
            ResetAndUpdatePropertyAdapter("ModifyValueCheckBox");
            ResetAndUpdatePropertyAdapter("ForceValueCheckBox");
        }
        #endregion

        #region private methods
        /// <summary>
        /// Ignores null senders, null arguments and senders that are not a
        /// VarLinePropertyAdapterBase. The guard flag is held for the whole pass and cleared at the
        /// end. ObjectChanged is raised even when the changed property has no dependents, in which
        /// case it carries a null list.
        /// </summary>
        private void PropertyAdapterOnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs propertyAdapterUpdateEventArgs)
        {
            if (sender == null)
            {
                return;
            }

            if (propertyAdapterUpdateEventArgs == null)
            {
                return;
            }

            VarLinePropertyAdapterBase changedPropertyAdapter = sender as VarLinePropertyAdapterBase;

            if (changedPropertyAdapter == null)
            {
                return;
            }

            if (m_UpdateDependingPropertyAdaptersInProgress)
            {
                return;
            }

            m_UpdateDependingPropertyAdaptersInProgress = true;

            // Example: a Format change notifies only the Value adapter, and ObjectChanged then
            // carries a list containing Value.
            IEnumerable<string> dependingProperties = GetDependingPropertiesForChangedProperty(changedPropertyAdapter.AttributeId);

            if (dependingProperties != null)
            {
                foreach (var dependingProperty in dependingProperties)
                {
                    if (m_PropertyAdapter.TryGetValue(dependingProperty, out var dependingPropertyAdapter) && dependingPropertyAdapter != null)
                    {
                        dependingPropertyAdapter.FirePropertyChangedEvent();
                    }
                }
            }
            FirePropertyContainerObjectChangedEvent(dependingProperties);
            m_UpdateDependingPropertyAdaptersInProgress = false;
        }

        /// <summary>
        /// TagName, Address and Comment notify each other, and MonitorTrigger and ModifyTrigger
        /// notify each other. Format and Value are notified by others, but each of them notifies
        /// only its own list. Any other name, such as the checkbox properties, returns null.
        /// </summary>
        private IEnumerable<string> GetDependingPropertiesForChangedProperty(string propertyUpdated)
        {
            if (propertyUpdated == "TagName")
            {
                return new List<string>
                {
                    "Address",
                    "Format",
                    "MonitorTrigger",
                    "ModifyTrigger",
                    "Value",
                    "Comment"
                };
            }

            if (propertyUpdated == "Address")
            {
                return new List<string>
                {
                    "TagName",
                    "Format",
                    "MonitorTrigger",
                    "ModifyTrigger",
                    "Value",
                    "Comment"
                };
            }
            if (propertyUpdated == "Comment")
            {
                return new List<string>
                {
                    "TagName",
                    "Address",
                    "MonitorTrigger",
                    "ModifyTrigger",
                    "Format",
                    "Value"
                };
            }

            if (propertyUpdated == "Format")
            {
                return new List<string>
                {
                    "Value"
                };
            }
            if (propertyUpdated == "MonitorTrigger")
            {
                return new List<string>
                {
                    "ModifyTrigger"
                };
            }
            if (propertyUpdated == "ModifyTrigger")
            {
                return new List<string>
                {
                    "MonitorTrigger"
                };
            }
            if (propertyUpdated == "Value")
            {
                return new List<string>
                {
                    "MonitorTrigger",
                    "ModifyTrigger"
                };
            }
            return null;
        }

        /// <summary>
        /// Uses the factory's static name list. Because the dictionary is assigned by index, a
        /// repeated name keeps only its last adapter.
        /// </summary>
        private void CreateVarLinePropertyAdapters(IVarLineInternal line)
        {
            // create supported VarLinePropertyAdapters
            foreach (var propertyName in VarLinePropertyAdapterFactory.SupportedPropertyNames)
            {
                var propertyAdapter = Factory.Create(line, propertyName);
                m_PropertyAdapter[propertyName] = propertyAdapter;
            }
        }

        private string ConvertModelAttributeToPropertyAdapterAttributeId(string attribute)
        {
            // Own property container contains property name 'Format' but in model an attribute 'DisplayFormat' is available.
            // Without this conversion the VarLinePropertyAdapter would not be updated correctly.
            if (attribute == "DisplayFormat")
            {
                return "Format";
            }
            // Address and tag strings are mapped the same way as DisplayFormat; any other name
            // passes through unchanged.
            if (attribute == "DisplayAddressString")
            {
                return "Address";
            }
            if (attribute == "DisplayTagString")
            {
                return "TagName";
            }
            return attribute;
        }
        #endregion
    }
}
