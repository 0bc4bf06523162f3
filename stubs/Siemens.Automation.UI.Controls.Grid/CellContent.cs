// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellContent: the object and member
// a cell shows (or the property adapter that gives its value).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellContent
    {
        private object m_Value;

        public Siemens.Automation.Basics.DataBinding.IPropertyAdapter PropertyAdapter { get; set; }
        public object ReferringObject { get; set; }
        public string MemberName { get; set; }

        /// <summary>The cell's value: the adapter's value, else the row object's member.</summary>
        public object ReadValue()
        {
            if (PropertyAdapter != null)
                return PropertyAdapter.PropertyValue;
            if (MemberName == null)
                return m_Value;
            return new ObjectAttribute(ReferringObject, MemberName).ReadAttribute();
        }

        /// <summary>The cell's value (as <see cref="ReadValue"/>).</summary>
        public object ReadAttribute() => ReadValue();

        /// <summary>Writes the cell's value: through the adapter, else to the row object's member; a cell of
        /// no member (a caption) keeps the value itself.</summary>
        public void WriteAttribute(object value)
        {
            if (PropertyAdapter == null && MemberName == null)
            {
                m_Value = value;
                return;
            }
            new ObjectAttribute(ReferringObject, MemberName) { PropertyAdapter = PropertyAdapter }.WriteAttribute(value);
        }
    }
}
