/*
 * Shows the remaining retain memory of the block's extension memory as a text property. The text
 * is built from ExtensionMemory.AvailableRetainSize through GetResString and is empty when there
 * is no extension memory. The value depends on the owner's IsActivated, RetainEnabled and
 * RetainSize properties. The adapter therefore looks up their adapters in the owner's
 * IPropertyContainer and raises its own change event whenever any of them changes, so the display
 * refreshes after those are edited. The lookups are lazy and cached in the fields below.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Editors.WelratorLibrary;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class ExtMemRemainingRetainSize :
        ExtMemAdapterBase
    {
        #region Fields

        /// <summary>
        /// These are cached after the first successful lookup. They stay null while the owner is
        /// not an IServiceProvider or offers no IPropertyContainer.
        /// </summary>
        IPropertyAdapter _isActivatedPropertyAdapter;
        IPropertyAdapter _retainEnabledPropertyAdapter;
        IPropertyAdapter _retainSizePropertyAdapter;

        #endregion

        #region constructor

        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "3",
            Justification = "Only internal usage so no check for null is required."),
        SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "0",
            Justification = "No check for null needed, because value is only passed to the base constructor.")]
        public ExtMemRemainingRetainSize(ICoreObject propertyOwner) :
            base(propertyOwner, "PlcLanguages.BlockLogic.Block.RemainingRetainSize", typeof(string))
        {
        }

        #endregion

        /// <summary>
        /// Private property for easier access to the IsActivated property.
        /// </summary>
        IPropertyAdapter IsActivatedPropertyAdapter
        {
            get
            {
                // The lookup is repeated on every access until it succeeds. After that, the same
                // instance is returned, so registering and unregistering reach the same adapter.
                if (this._isActivatedPropertyAdapter == null)
                {
                    IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
                    if (ownerAsISerProvider != null)
                    {
                        // The adapter is looked up by property name.
                        IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (container != null)
                            this._isActivatedPropertyAdapter = container["PlcLanguages.BlockLogic.Block.IsActivated"];
                    }
                }
                return this._isActivatedPropertyAdapter;
            }
        }

        IPropertyAdapter RetainEnabledPropertyAdapter
        {
            get
            {
                if (this._retainEnabledPropertyAdapter == null)
                {
                    IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
                    if (ownerAsISerProvider != null)
                    {
                        // This name matches the one ExtMemRetainEnabled passes to its base
                        // constructor.
                        IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (container != null)
                            this._retainEnabledPropertyAdapter = container["PlcLanguages.BlockLogic.Block.RetainEnabled"];
                    }
                }
                return this._retainEnabledPropertyAdapter;
            }
        }

        IPropertyAdapter RetainSizePropertyAdapter
        {
            get
            {
                if (this._retainSizePropertyAdapter == null)
                {
                    IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
                    if (ownerAsISerProvider != null)
                    {
                        // This name matches the one ExtMemRetainSize passes to its base
                        // constructor.
                        IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (container != null)
                            this._retainSizePropertyAdapter = container["PlcLanguages.BlockLogic.Block.RetainSize"];
                    }
                }
                return this._retainSizePropertyAdapter;
            }
        }

        #region private helper methods

        public override object PropertyValue
        {
            get
            {
                if (ExtensionMemory != null)
                {
                    // Uses the same resource key as ExtMemRemainingVolatileSize; only the size
                    // value passed in differs.
                    var resString = GetResString("ExtMemRemainingMemorySize", ExtensionMemory.AvailableRetainSize);
                    return resString.ToString();
                }
                // The text is empty when no extension memory is available.
                return string.Empty;
            }
            // ReSharper disable once ValueParameterNotUsed
            set { }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Enables or disables change notifications.
        /// </summary>
        /// <param name="register">
        /// Enables change notifications if set to <see langword="true">true</see>.
        /// Disables change notifications if set to <see langword="false">false</see>.
        /// </param>
        protected override void RegisterEvents(bool register)
        {
            // Each adapter is checked on its own. A missing one is skipped, so only some of the
            // three may be subscribed.
            if (register)
            {
                if (IsActivatedPropertyAdapter != null)
                {
                    IsActivatedPropertyAdapter.PropertyChanged += this.IsActivatedPropertyChanged;
                }
                if (RetainEnabledPropertyAdapter != null)
                {
                    RetainEnabledPropertyAdapter.PropertyChanged += this.RetainEnabledPropertyChanged;
                }
                if (RetainSizePropertyAdapter != null)
                {
                    RetainSizePropertyAdapter.PropertyChanged += this.RetainSizePropertyChanged;
                }
            }
            else
            {
                // Unsubscribing goes through the same cached properties, so it triggers a lookup
                // if one is still missing.
                if (IsActivatedPropertyAdapter != null)
                {
                    IsActivatedPropertyAdapter.PropertyChanged -= this.IsActivatedPropertyChanged;
                }
                if (RetainEnabledPropertyAdapter != null)
                {
                    RetainEnabledPropertyAdapter.PropertyChanged -= this.RetainEnabledPropertyChanged;
                }
                if (RetainSizePropertyAdapter != null)
                {
                    RetainSizePropertyAdapter.PropertyChanged -= this.RetainSizePropertyChanged;
                }
            }
        }
        #endregion

        #region event handler

        void IsActivatedPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The handlers ignore sender and arguments; any change only re-announces this property
            // so that PropertyValue is read again.
            FirePropertyChangedEvent();
        }

        void RetainEnabledPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        void RetainSizePropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        #endregion
    }
}
