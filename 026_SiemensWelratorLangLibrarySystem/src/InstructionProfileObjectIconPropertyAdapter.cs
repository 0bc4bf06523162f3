using System;
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// The "Icon" property of an instruction profile object. It keeps the image last set; setting null drops it (the
    /// instruction profile service does so when the active profile changes), and the change is told to the listeners so
    /// the tree node draws its icon anew.
    /// </summary>
    internal sealed class InstructionProfileObjectIconPropertyAdapter : IPropertyAdapter
    {
        private const string s_IconPropertyName = "Icon";

        private readonly ICoreObject m_CoreObject;
        private Image m_Icon;

        internal InstructionProfileObjectIconPropertyAdapter(ICoreObject coreObject)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public string PropertyName => s_IconPropertyName;

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => typeof(Image);

        public object PropertyValue
        {
            get { return m_Icon; }
            set { SetValueWithoutCommand(value); }
        }

        /// <summary>
        /// The icon is not edited by the user.
        /// </summary>
        public bool ReadOnly => true;

        public void SetValueWithoutCommand(object value)
        {
            m_Icon = value as Image;
            PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs());
        }

        public TypeConverter TypeConverter => null;

        public object TypeEditor => null;

        public bool Browsable => false;

        public bool Enable => true;

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyAdapter) ? this : null;
        }
    }
}
