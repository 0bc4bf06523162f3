using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Editors.WelratorLibrary;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Adapter for the retain size of the extension memory, stored as an int and shown as a uint.
    /// </summary>
    internal sealed class ExtMemRetainSize :
        ExtMemAdapterBase
        , IPropertyDefaultValue
    {
        #region Fields

        /// <summary>
        /// field for easy access to the adapter of the IsActivated property
        /// </summary>
        IPropertyAdapter _isActivatedPropertyAdapter;
        /// <summary>
        /// field for easy access to the adapter of the RetainEnabled property
        /// </summary>
        IPropertyAdapter _retainEnabledPropertyAdapter;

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
        public ExtMemRetainSize(ICoreObject propertyOwner) :
            base(propertyOwner, "PlcLanguages.BlockLogic.Block.RetainSize", typeof(UInt32), "HeadingExtMemRetainSize")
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
                if (this._isActivatedPropertyAdapter == null)
                {
                    IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
                    if (ownerAsISerProvider != null)
                    {
                        IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (container != null)
                            this._isActivatedPropertyAdapter = container["PlcLanguages.BlockLogic.Block.IsActivated"];
                    }
                }
                return this._isActivatedPropertyAdapter;
            }
        }

        /// <summary>
        /// Private property for easier access to the RetainEnabled property.
        /// </summary>
        IPropertyAdapter RetainEnabledPropertyAdapter
        {
            get
            {
                // Cached lazily in the same way as the IsActivated adapter; it stays null while
                // the owner gives no property container.
                if (this._retainEnabledPropertyAdapter == null)
                {
                    IServiceProvider ownerAsISerProvider = this.PropertyOwner as IServiceProvider;
                    if (ownerAsISerProvider != null)
                    {
                        IPropertyContainer container = ownerAsISerProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (container != null)
                            this._retainEnabledPropertyAdapter = container["PlcLanguages.BlockLogic.Block.RetainEnabled"];
                    }
                }
                return this._retainEnabledPropertyAdapter;
            }
        }

        #region private helper methods

        public override object PropertyValue
        {
            get
            {
                if (ExtensionMemory != null)
                {
                    // A negative stored size would wrap to a large uint in this cast.
                    return (uint)ExtensionMemory.RetainSize;
                }
                // Boxed as uint so the value type matches the declared property type in both
                // branches.
                return (uint)0;
            }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Returns <code>true</code>, if ExtensionMemory or Openness is not accessible/loaded or similar problems
        /// occur.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                if ((IECPLObject.Blocktype == BlockClass.DataBlock) || (IECPLObject.Blocktype == BlockClass.InstanceDataBlock))
                {
                    if (ExtensionMemory != null)
                    {
                        // The size can only be edited on data blocks while retain is enabled;
                        // switching retain off makes the size read-only.
                        return (ExtensionMemory.ReadOnly || (false == ExtensionMemory.RetainEnabled));
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Convert object to type "Int32" and store the value in the data structure.
        /// </summary>
        /// <param name="value">value to store in the data structure. Must not be <code>null</code>.</param>
        /// <exception cref="System.ArgumentNullException">If <code>value</code> is <code>null</code></exception>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "1",
            Justification = "checked for null and throw an ArgumentException"),
        SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "0",
            Justification = "checked for null and throw an ArgumentException")]
        public override void SetValueWithoutCommand(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Must check the value, because the business logic can't
            // handle values greater than 2097152.
            int newSize = Convert.ToInt32(value);
            // Values at or above 2097152 are clamped to 2097152, for example 3000000 becomes
            // 2097152 and 2097152 stays as is. Smaller values, including negative ones, pass
            // unchanged.
            if (newSize >= 2097152)
            {
                newSize = 2097152;
            }

            // Without extension memory the clamped value is dropped, but the fingerprint is still
            // invalidated and the change event still fires.
            if (ExtensionMemory != null)
            {
                ExtensionMemory.RetainSize = newSize;
            }

            // mark property for possible update dialogs
            (this.PropertyOwner as ICoreObject).InvalidateFingerprint(FingerprintId.General);

            FirePropertyChangedEvent();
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
            // RetainEnabled is watched because it changes the read-only state of this row.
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
            }
            else
            {
                if (IsActivatedPropertyAdapter != null)
                {
                    IsActivatedPropertyAdapter.PropertyChanged -= this.IsActivatedPropertyChanged;
                }
                if (RetainEnabledPropertyAdapter != null)
                {
                    RetainEnabledPropertyAdapter.PropertyChanged -= this.RetainEnabledPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Returns an explicit service provider.
        /// </summary>
        /// <param name="serviceType">Defines the type of required service.</param>
        /// <returns>Returns the service provider for the specified service type, otherwise, returns null.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the service type is null.</exception>
        public override object GetService(Type serviceType)
        {
            if (null == serviceType)
            {
                throw new ArgumentNullException("serviceType", "The parameter 'serviceType' can not be null!");
            }

            object serviceProvider = base.GetService(serviceType);
            // IPropertyDefaultValue is served by this adapter only when the base provides nothing
            // for it.
            if (serviceProvider == null && serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }
            return serviceProvider;
        }

        #endregion

        #region implementation of interface 'IPropertyDefaultValue'

        /// <summary>
        /// Gets a value indicating whether the current property value
        /// is default.
        /// </summary>
        public bool IsDefaultValue
        {
            // The default is a retain size of 0; without extension memory the value does not count
            // as default.
            get { return ((null != ExtensionMemory) && (0 == ExtensionMemory.RetainSize)); }
        }

        #endregion

        #region event handler

        void IsActivatedPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        void RetainEnabledPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        #endregion
    }
}
