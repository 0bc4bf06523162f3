/*
 * Builds the IO system table of one MRP domain when the container is constructed. It reads the
 * subnet linked to the domain, wraps that subnet in a single grid business-logic wrapper, and
 * walks the subnet's interfaces, keeping only PROFINET controller interface submodules. Each kept
 * interface gets a row container with a read-only name cell and an object-picker cell; the picker
 * shares the wrapper and follows object changes. If the domain has no subnet, the container keeps
 * only its table style: it has no wrapper and no rows.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// The IO system table of an MRP domain (its custom control "MrpDomainIoSystemContainerCustomControl"): one row a
    /// PROFINET IO controller interface of the domain's subnet, with the interface's name and an object picker.
    /// </summary>
    internal class DomainIoSystemTopLevelPropertyContainer : PnIoCommonCommandBaseContainer
    {
        private readonly MrpDomainIoSystemGridBLWrapper m_BLWrapper;

        /// <param name="domain">the MRP domain</param>
        public DomainIoSystemTopLevelPropertyContainer(IConfigBase domain)
            : base(domain?.CoreObject)
        {
            // The base constructor has already run with a null core object (through ?.) by the
            // time this throws.
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }
            AddStyle(HwcnCommonCommandStyles.CustomTable);

            // With no linked subnet, returning here leaves m_BLWrapper null and the table empty.
            IConfigBase subnet = domain.LinkAccess.GetLinkedObject((int)DomainData.Subnet);
            if (subnet == null)
            {
                return;
            }
            // Every row's picker is given this same wrapper instance.
            m_BLWrapper = new MrpDomainIoSystemGridBLWrapper(subnet);

            // This counts only the rows actually added, so names stay contiguous: for interfaces
            // controller, device, controller the rows are Row0 and Row1.
            int row = 0;
            foreach (IConfigBase interfaceSubmodule in subnet.GetInterfacesOfSubnet())
            {
                if (!global::Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule))
                {
                    continue;
                }
                PnIoCommonCommandBaseContainer rowContainer = new PnIoCommonCommandBaseContainer(interfaceSubmodule.CoreObject);
                rowContainer.AddPropertyAdapter(new DomainIoSystemNamePropertyAdapter(rowContainer, "DomainIoSystemName", interfaceSubmodule.CoreObject)
                {
                    PropertyValue = interfaceSubmodule.GetName(),
                    PropertyType = typeof(string),
                    ReadOnly = true
                });
                DomainIoSystemObjectPickerPropertyAdapter picker = new DomainIoSystemObjectPickerPropertyAdapter(m_BLWrapper, rowContainer, "DomainIoSystemObjectPicker", interfaceSubmodule.CoreObject);
                // The picker's change subscription starts before it joins the row; the name cell
                // gets no such subscription.
                picker.InitializeObjectChangeSubscription();
                rowContainer.AddPropertyAdapter(picker);
                // Each row is registered under its "Row" name and the core object of its
                // interface.
                AddPropertyContainer(rowContainer, "Row" + row, interfaceSubmodule.CoreObject);
                row++;
            }
        }
    }
}
