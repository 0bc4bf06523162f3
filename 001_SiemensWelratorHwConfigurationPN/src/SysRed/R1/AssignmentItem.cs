using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    /// <summary>
    /// Provides information whether the item to be assigned to a subnet a valid element.
    /// </summary>
    internal class AssignmentItem : IAssignmentItem
    {
        private readonly IAssignmentItemDto m_AssignmentItemDto;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentItem"/> class.
        /// </summary>
        /// <param name="assignmentItemDto">The assignment item data transfer object.</param>
        internal AssignmentItem(IAssignmentItemDto assignmentItemDto)
        {
            // Throwing here means IsAssignable never has to deal with a missing DTO.
            m_AssignmentItemDto = assignmentItemDto ?? throw new ArgumentNullException(nameof(assignmentItemDto));
        }

        /// <summary>
        /// Gets a value indicating whether the current <see cref="IAssignmentItem"/> is in a valid state.
        /// </summary>
        /// <returns>A value indicating whether the current <see cref="IAssignmentItem"/> is in a valid state.</returns>
        public bool IsAssignable()
        {
            // Nodes and interface modules can always be assigned. Subnet interfaces and module
            // connectors can be assigned only when the device is not redundant. Any other item
            // type can never be assigned.
            switch (m_AssignmentItemDto.SelectedItemType)
            {
                case SelectedItemType.Node:
                case SelectedItemType.InterfaceModule:
                    return true;
                case SelectedItemType.ProfinetSubnetInterface:
                case SelectedItemType.ModuleConnector:
                    return !m_AssignmentItemDto.IsRedundantDevice;
                default:
                    return false;
            }
        }
    }
}
