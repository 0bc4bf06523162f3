/*
 * Builds the accessibility description of one breakpoint list entry. Description looks up the
 * entry at ItemIndex in the list passed to the constructor. If the entry is a breakpoint list item
 * with a breakpoint, it adds semicolon-separated State, Reached and Filtered fields to the base
 * description so that low-level tools can parse them. Otherwise it returns the base description
 * unchanged.
 */
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Desktop;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
  ///<summary>Description: CustomAccessibilityObject for BreakpointListBox</summary>
  internal class BreakpointListBoxItemAccessibleObject : ListBoxItemAccessibleObject
  {
    private readonly ISupportListBoxAccessibleObject m_BreakpointList;

    public BreakpointListBoxItemAccessibleObject(AccessibleObject parentAccessibleObject, ISupportListBoxAccessibleObject breakpointList, int index): 
      base(parentAccessibleObject, breakpointList, index, ListBoxType.Multiform)
    {
      m_BreakpointList = breakpointList;
    }

    /// <summary>
    /// Provides an all-in-one string containing base accessibility informaiton. I.e. name of diagnosis line
    /// and any additional support for parsing by low level tools.
    /// </summary>
    public override string Description
    {
      get
      {
        // The "as" cast means entries of another type fall back to the plain base description.
        var breakpointListItem = m_BreakpointList.Items[ItemIndex] as IBreakpointListItem;
        if (breakpointListItem == null || breakpointListItem.Breakpoint == null)
          return base.Description;

        var description = new StringBuilder(base.Description);

        // append state
        description.Append(";State=");
        // Any state other than the four listed, including unknown values, is reported as Disabled.
        switch (breakpointListItem.Breakpoint.State)
        {
          case BreakPointState.Installed:
            description.Append("Installed");
            break;
          case BreakPointState.Active:
            description.Append("Active");
            break;
          case BreakPointState.Invalid:
            description.Append("Invalid");
            break;
          case BreakPointState.Blocked:
            description.Append("Blocked");
            break;
          default:
            description.Append("Disabled");
            break;
        }    

        // append reached status
        description.Append(";Reached=");
        // Only a true value yields "True"; anything else, including null if the property is
        // nullable, gives "False".
        description.Append(breakpointListItem.Actual == true ? "True" : "False");

        // append filtered status
        description.Append(";Filtered=");
        description.Append(breakpointListItem.HasTriggerCondition == true ? "True" : "False");

        // Example: base "Item1" with an active, reached breakpoint and no trigger condition gives
        // "Item1;State=Active;Reached=True;Filtered=False".
        return description.ToString();
      }
    }    
  }
}
