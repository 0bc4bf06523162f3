// Stand-in for the host framework: the modules framework's factory of the protection grid, the control that the
// hardware configuration's protection page (002's ProtectionGridWrapper) takes its grid from. The stand-in's grid
// lists the property adapters the page hands it (by their numbers, as the page's container keys them) with their
// values, and edits none.
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Start.Jobs
{
    [DlcServiceId("Siemens.Welrator.HwConfiguration.ModulesFramework.UI.ProtectionAccess.ProtectionAccessControlFactory")]
    sealed class HwProtectionAccessControlFactory : IUserControlFactory
    {
        public object CreateUserControl(string userControlId) => userControlId == "ProtectionGrid" ? new ProtectionGrid() : null;

        sealed class ProtectionGrid : Siemens.Automation.UI.Controls.UserControl, ICustomControlInitialize
        {
            public void Initialize(IPropertyContainer propertyContainer, NameObjectCollection parameters)
            {
                var grid = new DataGridView { Name = "m_ProtectionGrid", ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, Dock = DockStyle.Fill };
                grid.Columns.Add("Property", "Property");
                grid.Columns.Add("Value", "Value");
                for (int index = 0; propertyContainer[index.ToString(System.Globalization.CultureInfo.InvariantCulture)] is IPropertyAdapter adapter; index++)
                {
                    grid.Rows.Add(adapter.PropertyName, adapter.PropertyValue);
                }
                Controls.Add(grid);
            }
        }
    }
}
