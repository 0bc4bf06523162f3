/*
 * Presents the OOP accessibility of an interface member as a read-only, string-typed property that
 * appears in exported or imported data. The member service is fetched once from the browsable at
 * construction. Each read maps the member's section to an entry of
 * PropertyAdapterProviderOOPAccessibility.s_Accessibilities, and
 * PropertyAdapterOOPAccessibilityTypeConverter turns that entry into text and lists the dictionary
 * values as standard choices. Every write path throws ReadOnlyException.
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
    /// Property adapter that implements the "OOP" accessibility item in 
    /// the exported or imported xml
    /// </summary>
    internal class PropertyAdapterOOPAccessibility : Automation.Basics.DataBinding.IPropertyAdapter, IServiceProvider
    {
        #region Members

        /// <summary>
        /// The browsable instance to which this adapter belongs
        /// </summary>
        private readonly Automation.Basics.Browsing.IBrowsable m_Browsable = null;

        /// <summary>
        /// Stays null when the browsable offers no IMember service; reads then return null.
        /// </summary>
        private readonly SIEBlockInterface.IMember m_Member = null;

        #endregion // Members

        #region Construction

        public PropertyAdapterOOPAccessibility(string propertyName, Automation.Basics.Browsing.IBrowsable browsable)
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
            // Looked up once here; services the browsable offers later are not seen by this
            // adapter.
            m_Member = browsable.GetService<SIEBlockInterface.IMember>();
        }
        #endregion // Construction

        #region Events

        /// <summary>
        /// Raised only through OnPropertyChanged.
        /// </summary>
        public event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged;

        #endregion // Events

        #region IPropertyAdapter Members

        public object PropertyValue
        {
            get
            {
                return this.GetPropertyValue();
            }
            set
            {
                // Writes are refused with ReadOnlyException whose message names the property and
                // the owning object.
                throw new Automation.ObjectFrame.ReadOnlyException(
                    "The property adapter " + this.PropertyName + " for the object " + m_Browsable + " is read only.");
            }
        }

        public ComponentModel.TypeConverter TypeConverter
        {
            // A new converter instance is created on every access.
            get { return new PropertyAdapterOOPAccessibilityTypeConverter(); }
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
            // The null-conditional invoke makes raising the event a no-op when nobody has
            // subscribed.
            this.PropertyChanged?.Invoke(this, e);
        }

        #endregion // IPropertyAdapter Members


        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // No services are exposed, not even the adapter itself as IPropertyAdapter.
            return null;
        }
        #endregion // IServiceProvider Members

        #region IPropertyAdapterExtend Members

        public void SetValueWithoutCommand(object value)
        {
            // Same refusal as the PropertyValue setter, so the value cannot be changed by either
            // route.
            throw new Automation.ObjectFrame.ReadOnlyException(
                "The property adapter " + this.PropertyName + " for the object " + m_Browsable + " is read only.");
        }


        /// <summary>
        /// gets languae independent value for SECTION attribute of namespace element
        /// </summary>
        /// <returns></returns>
        private object GetPropertyValue()
        {
            var member = m_Member;

            // A null member and a member without a section both give null, so no accessibility is
            // reported.
            if (member?.Section != null)
            {
                switch (member.Section)
                {
                    // Only the Private section maps to the Private entry; every other section
                    // value takes the default branch.
                    case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Private:
                        return PropertyAdapterProviderOOPAccessibility.s_Accessibilities[Siemens.Welrator.Lang.Model.OOP.Accessibility.Private];

                    default:
                        //LEGACY: if attribute is false or true but not otherwise defined we assume public
                        return PropertyAdapterProviderOOPAccessibility.s_Accessibilities[Siemens.Welrator.Lang.Model.OOP.Accessibility.Public];
                }
            }

            return null;
        }
        #endregion // IPropertyAdpaterExtend Members

    }
}
