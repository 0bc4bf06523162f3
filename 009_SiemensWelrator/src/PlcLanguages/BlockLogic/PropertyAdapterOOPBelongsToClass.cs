/*
 * Reports the name of the class that a method block or an interface member belongs to, as a
 * read-only property used in exported or imported data. The constructor chooses the source once: a
 * core object is resolved to a method block, anything else is asked for its IMember service. Each
 * read walks from that source to the owning block and returns its name, or null. The adapter acts
 * as its own type converter through PropertyAdapterCommonBase, and all write paths throw
 * ReadOnlyException.
 */
using System;

using Automation = Siemens.Automation;
using ComponentModel = System.ComponentModel;
using SIEBlockInterface = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <see cref="Siemens.Automation.Basics.DataBinding.IPropertyAdapter"/>
    /// <summary>
    /// Property adapter that implements the "OOP" owning class item in 
    /// the exported or imported xml
    /// </summary>
    internal class PropertyAdapterOOPBelongsToClass : PropertyAdapterCommonBase, Automation.Basics.DataBinding.IPropertyAdapter, IServiceProvider
    {
        #region Members


        /// <summary>
        /// The browsable instance to which this adapter belongs
        /// </summary>
        private readonly Automation.Basics.Browsing.IBrowsable m_Browsable = null;

        /// <summary>
        /// Set only when the browsable is a core object whose IECPL object is a method block.
        /// </summary>
        private readonly IMethodBlock m_Method = null;

        /// <summary>
        /// Set only for browsables that are not core objects, so at most one of m_Method and
        /// m_Member is non-null.
        /// </summary>
        private readonly SIEBlockInterface.IMember m_Member = null;
        #endregion // Members

        #region Construction

        public PropertyAdapterOOPBelongsToClass(string propertyName, Automation.Basics.Browsing.IBrowsable browsable)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (browsable == null)
            {
                throw new ArgumentNullException(nameof(browsable));
            }

            this.PropertyName = propertyName;
            m_Browsable = browsable;

            // A core object that is not a method block leaves both fields null, so every read
            // returns null.
            if (browsable is ICoreObject)
            {
                m_Method = IecplUtilities.GetIECPLObject(browsable as ICoreObject) as IMethodBlock;
            }
            else
            {
                m_Member = browsable.GetService<SIEBlockInterface.IMember>();
            }
        }
        #endregion // Construction

        #region Events
        public event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged;
        #endregion // Events

        #region IPropertyAdapter Members

        public object PropertyValue
        {
            get
            {
                return GetPropertyValue();
            }
            set
            {
                // Writes are refused with ReadOnlyException naming the property and the owning
                // object.
                throw new Automation.ObjectFrame.ReadOnlyException(
                    "The property adapter " + PropertyName + " for the object " + m_Browsable + " is read only.");
            }
        }

        public ComponentModel.TypeConverter TypeConverter
        {
            // The adapter itself, derived from PropertyAdapterCommonBase, serves as the converter.
            get { return this; }
        }

        public object TypeEditor => null;

        public bool ReadOnly
        {
            get
            {
                // there is no User Interface refelcting the attribute, so always read only
                // it should only be present in exported or imported xml
                //
                return true;
            }
        }

        public bool Browsable
        {
            get { return true; }
        }

        public bool Enable
        {
            get { return true; }
        }

        public string PropertyName { get; }

        public object PropertyOwner
        {
            get { return m_Browsable; }
        }

        public Type PropertyType
        {
            // we use the typeconverter for strings
            get { return typeof(Automation.Basics.MultiLanguageString); }
        }

        protected virtual void OnPropertyChanged(Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            // The null-conditional invoke makes raising the event a no-op without subscribers.
            this.PropertyChanged?.Invoke(this, e);
        }

        #endregion // IPropertyAdapter Members


        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // No services are exposed, not even the adapter itself.
            return null;
        }
        #endregion // IServiceProvider Members

        #region IPropertyAdapterExtend Members

        public void SetValueWithoutCommand(object value)
        {
            throw new Automation.ObjectFrame.ReadOnlyException(
                "The property adapter " + PropertyName + " for the object " + m_Browsable + " is read only.");
        }


        /// <summary>
        /// gets languae independent value for SECTION attribute of namespace element
        /// </summary>
        /// <returns></returns>
        private object GetPropertyValue()
        {
            IIECPLObject iECPLObject = null;
            // The method block is checked first; the member path is used only when there is no
            // method.
            if (m_Method != null)
            {
                iECPLObject = m_Method.ClassBlock;
            }
            else if (m_Member != null)
            {
                // For members the owning block is reached through the member view.
                iECPLObject = m_Member.MemberView.BlockBL;
            }

            if (iECPLObject == null)
            {
                // Also null when the method has no class block or the member view has no block.
                return null;
            }
            return iECPLObject.Name;

        }
        #endregion // IPropertyAdpaterExtend Members


    }
}
