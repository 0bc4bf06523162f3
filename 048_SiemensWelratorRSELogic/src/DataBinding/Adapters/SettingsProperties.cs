using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    //*****************************************************************
    // CpuInStopBySubComponentError adapter (SettingsPropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for CpuInStopBySubComponentError-propert (<code>bool</code>) of <see cref="Settings"/> object
    /// </summary>
    public class CpuInStopBySubComponentErrorAdapter : SettingsPropertyAdapterBase
    {

        /// <summary>
        /// Adapter for CpuInStopBySubComponentError-propert (<code>bool</code>) of <see cref="Settings"/> object
        /// </summary>
        /// <param name="container"></param>
        [ExcludeFromCodeCoverage]
        internal CpuInStopBySubComponentErrorAdapter(IPropertyContainer container,
            IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {        
        }

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("CpuInStopBySubComponentError"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(bool)); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the Settings object!
        /// </summary>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
                // The cast unboxes directly, so the value must already be a boxed bool; a string
                // such as "True" or a null throws here instead of being converted.
                SettingsProxy.CpuInStopBySubComponentError = (Boolean)value;
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // The value is read live from the settings proxy on every call, so it always reflects
            // the current settings rather than a cached copy.
            return SettingsProxy.CpuInStopBySubComponentError;
        }


        /// <summary>
        /// A new converter is created on each access. Callers that compare converter instances by
        /// reference will never see the same object twice.
        /// </summary>
        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new RSEBooleanConverter()); }
        }



        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key is fixed regardless of the old or new value, so undo and redo both
            // show the same text for this setting.
            return new MultiLanguageString
                (
                "UndoDesciption_PLCinStopSubComponent",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                Logic.__res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // no validation required because the min/max values can varry by layout and target cpu
            return true;
        }


        //***************************************************************
        protected override void RegisterEvents()
        {
            // The base registration runs first so the adapter's common event wiring is in place
            // before the property-specific change event is added.
            base.RegisterEvents();
            // Subscribing to this proxy event lets the bound control refresh when the flag is
            // changed from elsewhere, for example by an undo or by another adapter.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopBySubComponentErrorChanged);
        }

        //***************************************************************
        protected override void UnregisterEvents()
        {
            // Unregistering mirrors RegisterEvents in the same order. Any event added there must
            // also be removed here, or the proxy keeps a reference to this adapter after it is
            // discarded.
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopBySubComponentErrorChanged);
        }
    }

    //*****************************************************************
    // CpuInStopByRackError adapter (SettingsPropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for CpuInStopByRackError-propert (<code>bool</code>) of <see cref="Settings"/> object
    /// </summary>
    public class CpuInStopByRackErrorAdapter : SettingsPropertyAdapterBase
    {

        /// <summary>
        /// Adapter for CpuInStopByRackError-propert (<code>bool</code>) of <see cref="Settings"/> object
        /// </summary>
        /// <param name="container"></param>
        [ExcludeFromCodeCoverage]
        internal CpuInStopByRackErrorAdapter(IPropertyContainer container,
            IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
        }

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("CpuInStopByRackError"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(bool)); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the Settings object!
        /// </summary>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
                // Unboxing cast: only a boxed bool is accepted, and any other runtime type or a
                // null throws an exception.
                SettingsProxy.CpuInStopByRackError = (Boolean)value;
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // The value is read live from the settings proxy, so it matches whatever the proxy
            // currently holds.
            return SettingsProxy.CpuInStopByRackError;
        }

        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new RSEBooleanConverter()); }
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The same undo text is used whichever way the flag is switched.
            return new MultiLanguageString
                (
                "UndoDesciption_PLCinStopRack",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                Logic.__res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // no validation required because the min/max values can varry by layout and target cpu
            return true;
        }

        //---------------------------------------------------------------
        protected override void RegisterEvents()
        {
            // Base registration comes first and the property-specific event follows;
            // UnregisterEvents keeps the same pairing.
            base.RegisterEvents();
            // Raised by the proxy when the rack-error flag changes, so the view refreshes even
            // when the change did not come through this adapter.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopByRackErrorChanged);
        }

        //---------------------------------------------------------------
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            // Must remove exactly the handler added in RegisterEvents, so the adapter can be
            // released when it is discarded.
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopByRackErrorChanged);
        }
    }

    //*****************************************************************
    // CpuInStopByComponentError adapter (SettingsPropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for CpuInStopByComponentError-propert (<code>bool</code>) of <see cref="Settings"/> object
    /// </summary>
    public class CpuInStopByComponentErrorAdapter : SettingsPropertyAdapterBase
    {
        /// <summary>
        /// Adapter for CpuInStopByComponentError-propert (<code>bool</code>) of <see cref="Settings"/> object
        /// </summary>
        /// <param name="container"></param>
        [ExcludeFromCodeCoverage]
        internal CpuInStopByComponentErrorAdapter(IPropertyContainer container,
            IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
        }

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("CpuInStopByComponentError"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(bool)); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the Settings object!
        /// </summary>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
            // Unboxing cast: the value must be a boxed bool, because a null or a string throws
            // here.
            SettingsProxy.CpuInStopByComponentError = (Boolean)value;
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // The value is read live from the proxy rather than being cached in the adapter.
            return SettingsProxy.CpuInStopByComponentError;
        }

        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new RSEBooleanConverter()); }
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The same undo text is used for both directions of the change.
            return new MultiLanguageString
                (
                "UndoDesciption_PLCinStopComponent",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                Logic.__res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // no validation required because the min/max values can varry by layout and target cpu
            return true;
        }

        //***************************************************************
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // Keeps the displayed component-error flag in step with changes made through undo or
            // other views.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopByComponentErrorChanged);
        }

        //***************************************************************
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            // Mirrors RegisterEvents, so the proxy does not keep this adapter alive once it is
            // unbound.
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopByComponentErrorChanged);
        }
    }

    //*****************************************************************
    // CpuInStopByChannelError adapter (SettingsPropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for CpuInStopByChannelError-propert (<code>bool</code>) of <see cref="Settings"/> object
    /// </summary>
    public class CpuInStopByChannelErrorAdapter : SettingsPropertyAdapterBase
    {
        /// <summary>
        /// Adapter for CpuInStopByChannelError-propert (<code>bool</code>) of <see cref="Settings"/> object
        /// </summary>
        /// <param name="container"></param>
        [ExcludeFromCodeCoverage]
        internal CpuInStopByChannelErrorAdapter(IPropertyContainer container,
            IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
        }

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("CpuInStopByChannelError"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(bool)); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the Settings object!
        /// </summary>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
            // Unboxing cast: only a boxed bool succeeds, and a null or a value of another type
            // throws.
            SettingsProxy.CpuInStopByChannelError = (Boolean)value;
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // The value is read live from the proxy every time.
            return SettingsProxy.CpuInStopByChannelError;
        }

        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new RSEBooleanConverter()); }
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The undo text does not depend on the old or new value.
            return new MultiLanguageString
                (
                "UndoDesciption_PLCinStopChannel",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                Logic.__res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // no validation required because the min/max values can varry by layout and target cpu
            return true;
        }

        //***************************************************************
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // Keeps the displayed channel-error flag in step with changes made through undo or
            // other views.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopByChannelErrorChanged);
        }

        //***************************************************************
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            // Mirrors RegisterEvents, so the proxy releases this adapter when it is unbound.
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.CpuInStopByChannelErrorChanged);
        }
    }
}
