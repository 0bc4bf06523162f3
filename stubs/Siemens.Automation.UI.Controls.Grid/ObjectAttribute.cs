// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ObjectAttribute: one cell's value,
// the member of the row object named by the column (or the property adapter set for the cell).
using System.Reflection;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ObjectAttribute
    {
        /// <summary>A value of no row object yet (a derived attribute sets what it refers to itself).</summary>
        protected ObjectAttribute()
        {
        }

        public ObjectAttribute(object referringObject, string memberName)
        {
            ReferringObject = referringObject;
            MemberName = memberName;
        }

        public object ReferringObject { get; }
        public string MemberName { get; }

        /// <summary>The adapter that gives the cell's value; when null the member is read by reflection.</summary>
        public virtual IPropertyAdapter PropertyAdapter { get; set; }

        public virtual object ReadAttribute()
        {
            if (PropertyAdapter != null)
                return PropertyAdapter.PropertyValue;
            PropertyInfo property = ReferringObject?.GetType().GetProperty(MemberName ?? string.Empty);
            return property != null ? property.GetValue(ReferringObject, null) : null;
        }

        public virtual void WriteAttribute(object value)
        {
            if (PropertyAdapter != null)
            {
                PropertyAdapter.PropertyValue = value;
                return;
            }
            PropertyInfo property = ReferringObject?.GetType().GetProperty(MemberName ?? string.Empty);
            if (property != null && property.CanWrite)
                property.SetValue(ReferringObject, value, null);
        }
    }
}
