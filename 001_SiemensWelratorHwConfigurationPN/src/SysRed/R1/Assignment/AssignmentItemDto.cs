/*
 * Wraps one selected project object, and optionally its type name, and classifies it once at
 * construction as a link, station, head module or node. The redundancy flag, by contrast, is
 * evaluated again on every read. Both constructors reject a null object before running the
 * classification. Redundancy is judged by moving from the selection to its head module and testing
 * it for a redundant partner.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment
{
    internal class AssignmentItemDto : IAssignmentItemDto
    {
        /// <summary>
        /// Compared by plain string equality, so the one-argument constructor, which leaves the
        /// type name null, can never classify an item as Link.
        /// </summary>
        private const string LinkTypeName = "NetView.DistributedIO_ControllerLink";

        private readonly string m_TypeName;
        private readonly ICoreObject m_SelectedItem;
        public SelectedItemType SelectedItemType { get; private set; }
        /// <summary>
        /// Recomputed on each access rather than cached, so it follows the current partner links of
        /// the head module.
        /// </summary>
        public bool IsRedundantDevice => CheckIfIsRedundantDevice();

        public AssignmentItemDto(ICoreObject selectedItem)
        {
            m_SelectedItem = selectedItem ?? throw new ArgumentNullException(nameof(selectedItem));
            GetSelectedItemType();
        }

        public AssignmentItemDto(ICoreObject selectedItem, string typeName)
        {
            m_SelectedItem = selectedItem ?? throw new ArgumentNullException(nameof(selectedItem));
            m_TypeName = typeName;
            GetSelectedItemType();
        }

        /// <summary>
        /// A head module is returned as is, an interface submodule yields its container, and a node
        /// yields the container of its parent. Any other object yields null, which makes the
        /// redundancy check false.
        /// </summary>
        private ICoreObject GetHeadModule()
        {
            if (DeviceItemType.IsHeadmodule(m_SelectedItem))
            {
                return m_SelectedItem;
            }
            if (DeviceItemType.IsInterfaceSubmodule(m_SelectedItem))
            {
                return m_SelectedItem.GetLinkedObject(DeviceItemData.Container);
            }

            return DeviceItemType.IsNode(m_SelectedItem)
                ? m_SelectedItem.GetParent().GetLinkedObject(DeviceItemData.Container)
                : null;
        }

        /// <summary>
        /// Tests run in the order link, device, head module, node, and the first match wins. If
        /// nothing matches, SelectedItemType keeps the enum's default value.
        /// </summary>
        private void GetSelectedItemType()
        {
            if (m_TypeName == LinkTypeName)
            {
                SelectedItemType = SelectedItemType.Link;
                return;
            }

            if (DeviceItemType.IsDevice(m_SelectedItem))
            {
                SelectedItemType = SelectedItemType.Station;
                return;
            }

            if (DeviceItemType.IsHeadmodule(m_SelectedItem))
            {
                SelectedItemType = SelectedItemType.HeadModule;
                return;
            }

            if (DeviceItemType.IsNode(m_SelectedItem))
            {
                SelectedItemType = SelectedItemType.Node;
            }
        }

        private bool CheckIfIsRedundantDevice()
        {
            var headModule = GetHeadModule();
            var leadingRedundantPartner =
                headModule?.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
            // True when the head module links to either a leading redundant partner or a redundant
            // partner. A null head module makes both lookups null through the null-conditional
            // operator, giving false.
            return  leadingRedundantPartner != null 
                    || (headModule?.GetLinkedObject(DeviceItemBaseData.RedundantPartner) != null); 

        }
    }
}
