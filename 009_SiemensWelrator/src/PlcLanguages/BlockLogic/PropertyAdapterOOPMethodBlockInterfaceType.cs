/*
 * Read-only adapter that shows "Method of <class block name>" when the browsed object resolves to
 * a method block belonging to a class block, and null otherwise. The method block is resolved once
 * in the constructor, and both the setter and SetValueWithoutCommand throw ReadOnlyException.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PropertyAdapterOOPMethodBlockInterfaceType : PropertyAdapterCommonBase, IPropertyAdapter, IServiceProvider
    {
        private readonly IBrowsable m_Browsable;
        private readonly IMethodBlock m_Method;

        /// <summary>
        /// Both arguments are mandatory. The browsable does not have to be a core object, but if it
        /// is not, the value is always null.
        /// </summary>
        public PropertyAdapterOOPMethodBlockInterfaceType(string propertyName, IBrowsable browsable)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            PropertyName = propertyName;

            m_Browsable = browsable;
            // Stays null when browsable is not an ICoreObject or its IECPL object is not an
            // IMethodBlock.
            m_Method = (browsable as ICoreObject)?.GetIECPLObject() as IMethodBlock;
        }

        #region IPropertyAdapter Members

        public object PropertyValue
        {
            get => GetPropertyValue();
            set => throw new ReadOnlyException($"The property adapter {PropertyName} for the object {m_Browsable} is read only.");
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Hands out the adapter itself as the converter, which type-checks because its base class
        /// PropertyAdapterCommonBase provides the TypeConverter role.
        /// </summary>
        public System.ComponentModel.TypeConverter TypeConverter => this;

        public Object TypeEditor => null;

        public Boolean ReadOnly => true;

        public Boolean Browsable => true;

        public Boolean Enable => true;

        public String PropertyName { get; }

        public Object PropertyOwner => m_Browsable;

        public Type PropertyType => typeof(MultiLanguageString);

        #endregion

        #region IServiceProvider

        /// <summary>
        /// This adapter offers no services to callers.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyAdapterUpdateEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Changes the value of the property without adding a corresponding command to the undo stack. 
        /// </summary>
        /// <param name="value">The new value.</param>
        public void SetValueWithoutCommand(Object value)
        {
            throw new ReadOnlyException($"The property adapter {PropertyName} for the object {m_Browsable} is read only.");
        }

        private object GetPropertyValue()
        {
            // Both a missing method block and a method without a class block give null.
            if (m_Method?.ClassBlock != null)
            {
                // For a class block named MyClass the value is "Method of MyClass".
                return $"Method of {m_Method.ClassBlock.Name}";
            }

            return null;
        }
    }
}
