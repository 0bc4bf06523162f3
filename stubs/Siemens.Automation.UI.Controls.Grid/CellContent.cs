// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellContent: the object and member
// a cell shows (or the property adapter that gives its value).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellContent
    {
        public Siemens.Automation.Basics.DataBinding.IPropertyAdapter PropertyAdapter { get; set; }
        public object ReferringObject { get; set; }
        public string MemberName { get; set; }

        /// <summary>The cell's value: the adapter's value, else the row object's member.</summary>
        public object ReadValue()
        {
            if (PropertyAdapter != null)
                return PropertyAdapter.PropertyValue;
            return new ObjectAttribute(ReferringObject, MemberName).ReadAttribute();
        }
    }
}
