/*
 * Decides whether a whole selection can be assigned. Each (object, type name) pair is wrapped in
 * an AssignmentItemDto and then an AssignmentItem, and the first item that reports it is not
 * assignable makes the whole answer false.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment
{
    [DlcServiceId("Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Assignment.AssignmentCheckerDlc")]
    internal class AssignmentCheckerDlc : IAssignmentChecker
    {
        public bool IsAssignable(IEnumerable<(ICoreObject selectedItem, string typeName)> selectedItemList)
        {
            if (selectedItemList == null)
            {
                throw new ArgumentNullException(nameof(selectedItemList));
            }

            // An empty selection never enters the loop and yields true. Checking stops at the
            // first failing item, so later items are never wrapped.
            foreach (var itemList in selectedItemList)
            {
                var selectedItem = new AssignmentItem(new AssignmentItemDto(itemList.selectedItem, itemList.typeName));
                if (!selectedItem.IsAssignable())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
