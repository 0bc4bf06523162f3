// The hardware configuration's NCM protection grid (part 002's protection view of a CP/NCM module), as hw-window shows it:
// the view asks the hardware model's link navigator for the online target of the object it edits, which the frame serves
// to the working context; the start serves part 001's navigator when it makes this view. And the password drop-downs of the
// CPU protection's property grid and of the protection grid, as their type editors make them.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;

namespace Start.Jobs
{
    static partial class HwWindows
    {
        /// <summary>The configuration object a view edits, where it is not a new CPU's common submodule.</summary>
        static readonly Dictionary<string, Func<IConfigObject>> s_ConfigObjects = new Dictionary<string, Func<IConfigObject>>
        {
            ["ncm-protection-grid"] = NewNcmProtection,
        };

        /// <summary>The NCM protection grid, made by the protection grids' factory.</summary>
        static Control NcmProtectionGrid()
        {
            return ByFactory("ProtectionGrid.ProtectionWrapperFactory", "NcmProtectionGrid");
        }

        /// <summary>The drop-down of the CPU protection's password cells (its type editor's control, in the project's working context).</summary>
        static Control ProtectionPassword()
        {
            return (Control)Call(New("Acf.ProtectionPassword.View.PasswordTypeEditor", Dlc.WorkingContext), "HostedControl", (object)null);
        }

        /// <summary>The drop-down of the protection grid's first password cell (the type editor of the cell's adapter).</summary>
        static Control ProtectionGridPassword()
        {
            var adapter = (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)New("ProtectionGrid.GenPropertyAdapter", "TPassword0", string.Empty, true, Dlc.WorkingContext);
            return (Control)Call(adapter.TypeEditor, "HostedControl", (object)null);
        }

        /// <summary>The submodule of a new CP in the rack of a new PC station that holds the CP's protection: full access (1), its
        /// device description giving the protection levels 1, 2 and 4 (the grid's rows).</summary>
        static IConfigObject NewNcmProtection()
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "PC-System_1");
            IConfigObject rack = HwConfigurationXd.NewDeviceItem(facade, context, device, "Rack", "Rack_0", HwConfigurationXd.Rack);
            IConfigObject cp = HwConfigurationXd.NewDeviceItem(facade, context, rack.CoreObject, "Module", "CP_1", HwConfigurationXd.Module);
            IConfigObject protection = HwConfigurationXd.NewDeviceItem(facade, context, cp.CoreObject, "Submodule", "CP_1 protection", HwConfigurationXd.Submodule);
            var levels = new List<ICompositeAttribute> { new CompositeAttribute("VALUE", "1", null), new CompositeAttribute("VALUE", "2", null), new CompositeAttribute("VALUE", "4", null) };
            protection.AttributeAccess.SetAnyAttribute<ICompositeAttribute>("Xdd:ProtectionLevel/Enumerated", new CompositeAttribute("Enumerated", null, levels));
            protection.AttributeAccess.SetAnyAttribute("ProtectionLevel", 1u);
            return protection;
        }
    }
}
