/*
 * Abstract base for adapters that expose one named value to UI data binding. Derived classes
 * supply the value type and the getter, and may override the setter. Writes go through
 * PropertyValue, which throws while ReadOnly is true. ReadOnly starts out true. Services,
 * including the value validator, are kept in a dictionary keyed by type. FirePropertyChange raises
 * change notifications, and disposal ends in the OnDisposeManagedResources hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter
{
    public abstract class PropertyAdapterBase : IPropertyAdapter
    {
        public const string DefaultValue = "- - -";
        public abstract Type PropertyType { get; }     
        protected abstract object GetPropertyValue();
        public string PropertyName { get; }
        public object TypeEditor { get; }
        public object PropertyOwner { get; }
        public TypeConverter TypeConverter { get; protected set; }
        public bool Enable { get; }
        public bool Browsable { get; }
        public bool ReadOnly { get; protected set; }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        private Dictionary<Type, object> ServiceMap { get; set; }

        protected PropertyAdapterBase(string propertyName)
        {
            // A null name throws here, so PropertyName is never null after construction.
            PropertyName = propertyName ?? throw new InvalidOperationException("propertyName");
            TypeEditor = null;
            PropertyOwner = null;
            TypeConverter = null;
            Enable = true;
            Browsable = true;
            // Adapters start read-only, so any write throws until a derived class sets ReadOnly to
            // false.
            ReadOnly = true;
            ServiceMap = new Dictionary<Type, object>();
        }

        public virtual object GetService(Type serviceType)
        {
            // A type that was never registered yields null rather than an exception.
            ServiceMap.TryGetValue(serviceType, out var service);
            return service;
        }

        private T GetService<T>() where T : class
        {
            return this.GetService(typeof(T)) as T;
        }

        private void SetService<T>(T service) where T : class
        {
            // The indexer replaces any earlier service of the same type, so each type holds at
            // most one service.
            this.ServiceMap[typeof(T)] = service;
        }

        public IPropertyValidateValue ValueValidator
        {
            get => this.GetService<IPropertyValidateValue>();
            set => this.SetService(value);
        }

        /// <summary>
        /// The default discards the value, so adapters that allow writes must override this.
        /// </summary>
        protected virtual void SetPropertyValue(object value)
        {
        }

        /// <summary>
        /// Sets property value without change data
        /// </summary>
        /// <param name="value">The new value.</param>
        public void SetValueWithoutCommand(object value)
        {
            // This goes through the PropertyValue setter, so the read-only check still applies.
            PropertyValue = value;
        }

        public object PropertyValue
        {
            get => GetPropertyValue();
            set
            {
                AssertIsNotReadonly();
                SetPropertyValue(value);
            }
        }

        protected void FirePropertyChange(object sender, PropertyAdapterUpdateEventArgs eventArgs)
        {
            // A null eventArgs is replaced by default arguments with an Undefined reason. The
            // sender seen by handlers is always this adapter.
            PropertyChanged?.Invoke(this, eventArgs ?? CreateDefaultEventArgs());
        }

        private PropertyAdapterUpdateEventArgs CreateDefaultEventArgs()
        {
            return new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.Undefined, true, false);
        }

        private void AssertIsNotReadonly()
        {
            if (this.ReadOnly) 
                throw new InvalidOperationException("Can not set the property value. This adapter is readonly.");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false, no managed cleanup runs.
            if (disposing)
                OnDisposeManagedResources();
        }

        /// <summary>
        /// Override and free managed resources of the derived class here.
        /// </summary>
        public virtual void OnDisposeManagedResources() {}
    }
}
