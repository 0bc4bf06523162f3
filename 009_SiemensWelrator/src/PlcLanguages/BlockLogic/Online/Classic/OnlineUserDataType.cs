using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.AttributeData;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.GigabaseExtensions;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using IPropertyContainerExtender = Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender;
using IPropertyContainerForwarder = Siemens.Automation.Basics.DataBinding.IPropertyContainerForwarder;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    /// <summary>
    /// Online counterpart of a user data type, read back from a controller, that also serves as
    /// property extender and forwarder so the editor can see its online compare state.
    /// </summary>
    internal class OnlineUserDataType : UserDatatypeBase, IPropertyContainerExtender, IPropertyContainerForwarder
    {
        /// <summary>
        /// Resolved from the core object on every access, not cached, so it always reflects the
        /// current attribute set.
        /// </summary>
        private IOnlineObjectData OnlineObjectData
        {
            get
            {
                return CoreObject.GetAttributeSet<IOnlineObjectData>();
            }
        }

#pragma warning disable CS0618 // Type or member is obsolete due to deprecate BlockLogic state model.
        /// <summary>
        /// The third base argument is always true for this type; the constructor adds no state of
        /// its own.
        /// </summary>
        public OnlineUserDataType(Siemens.Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie) : base(coreObject, serviceCookie, true)
#pragma warning restore CS0618 // Type or member is obsolete
        {
        }

        /// <summary>
        /// Sets the load type or the compare state right after creation, before anyone reads this
        /// object's state.
        /// </summary>
        protected override void OnCreate(object customInitializer)
        {
            base.OnCreate(customInitializer);

            // A type created from an IOamBlock is treated as an S7 block for loading and gets no
            // forced compare state.
            if (customInitializer is IOamBlock)
            {
                LoadObject.LoadType = "S7BLOCK";
            }
            else
            {
                // #295925 We explicitly need to set the "Consistent" compare state for a new online data type
                // because algorithm for computing this compare state from offline would yield "Not in sync".
                // And while that is the correct computation result today this would mean that all PLCs
                // that contain newly loaded user data types will report compare state "Not in sync" (otherwise ok).
                // This would mean we would inform user also in the case he did not change something - we don't want this.
                // We can remove this when a potential compare between offline and online would compute this correctly
                // in the future (but it would be needed anyway so that download is possible for this case).
                // CR-Implizite Typen
                if (PLC.IsClassicPLC)
                {
                    // Only classic PLCs get this override; other PLCs keep the compare state
                    // computed from offline.
                    OnlineObjectData.OwnCompareState = OnlineCompareState.InSync;
                }

            }
        }

        #region IPropertyContainerExtender Members

        /// <summary>
        /// Handlers go to ExtenderObjectChanged, kept apart from the forwarder's event so each
        /// interface raises its own listeners.
        /// </summary>
        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            add { ExtenderObjectChanged += value; }
            remove { ExtenderObjectChanged -= value; }
        }

        /// <summary>
        /// Lists no properties, so the framework enumerates nothing here; adapters are reached only
        /// by name through the indexer.
        /// </summary>
        IList<string> IPropertyContainerExtender.Properties
        {
            get { return new string[0]; }
        }

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            // Calls GetPropertyAdapterDictionary, which may create the dictionary, unlike the
            // forwarder indexer, which checks PropertyAdapterDictionary first.
            get { return ((IPropertyContainer)GetPropertyAdapterDictionary())[name]; }
        }

        #endregion

        #region IPropertyContainerForwarder Members

        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add { ForwarderObjectChanged += value; }
            remove { ForwarderObjectChanged -= value; }
        }

        /// <summary>
        /// Empty for the same reason as the extender list: lookups go only through the indexer.
        /// </summary>
        IList<string> IPropertyContainerForwarder.Properties
        {
            get { return new string[0]; }
        }

        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get
            {
                // BlockStateBase depends on BlockPlcPropertyAdapterDictionary
                if (PropertyAdapterDictionary == null)
                {
                    // The OwnCompareState adapter is added only when the dictionary did not exist
                    // yet, so repeated lookups never add it twice.
                    IPropertyAdapterDictionary propertyAdapters = GetPropertyAdapterDictionary();
                    // The access prefix ties the adapter to the IOnlineObjectData attribute set,
                    // where OnCreate stores the compare state.
                    IPropertyAdapterExtend adapter = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(OnlineCompareState), true) { AccessPrefix = typeof(IOnlineObjectData).FullName };
                    propertyAdapters.AddAdapter("OwnCompareState", adapter);
                }

                // Unknown names are resolved by the dictionary's own indexer; no check is made
                // here.
                return ((IPropertyContainer)PropertyAdapterDictionary)[name];
            }
        }

        #endregion
    }
}
