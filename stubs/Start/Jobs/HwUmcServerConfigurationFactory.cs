// Stand-in for the host framework: the modules framework's factory of the UMC server settings, the control that the
// hardware configuration's UMC connection page (002's ConnectionToUmcServerPageView) shows above its trusted clients. The
// stand-in's control shows the server address and server id of the container the page hands it, each in a box that writes
// the adapter back; it connects to no server.
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Start.Jobs
{
    [DlcServiceId("Siemens.Welrator.HwConfiguration.ModulesFramework.UI.ProtectionAndSecurity.UmcServerConfigurationUserControlFactory")]
    sealed class HwUmcServerConfigurationFactory : IUserControlFactory
    {
        public object CreateUserControl(string userControlId) => userControlId == "UmcServerConfigurationUserControlId" ? new UmcServerConfiguration() : null;

        sealed class UmcServerConfiguration : Siemens.Automation.UI.Controls.UserControl, ICustomControlInitialize
        {
            /// <summary>The server settings the control shows, in order.</summary>
            static readonly string[] s_Properties = { "UmcServerAddress", "UmcServerID" };

            public void Initialize(IPropertyContainer propertyContainer, NameObjectCollection parameters)
            {
                int top = 0;
                foreach (string property in s_Properties)
                {
                    if (!(propertyContainer[property] is IPropertyAdapter adapter))
                    {
                        continue;
                    }
                    var box = new TextBox { Name = property, Text = adapter.PropertyValue?.ToString() ?? string.Empty, Left = 150, Top = top, Width = 250, ReadOnly = adapter.ReadOnly };
                    box.Validated += (s, e) => adapter.PropertyValue = box.Text;
                    Controls.Add(new Label { Text = property, Left = 0, Top = top, Width = 150 });
                    Controls.Add(box);
                    top += 30;
                }
            }
        }
    }
}
