/*
 * Exposes a breakpoint list control to accessibility clients as a multiform list box. The
 * constructor copies the control's name, Init supplies the parent object that Parent later
 * returns, and each valid item index gets a BreakpointListBoxItemAccessibleObject. Description
 * keeps only the part of the base description from its first semicolon onward and puts the fixed
 * prefix "PEListBox" in front of it.
 */
using System;
using System.Windows.Forms;

using Siemens.Automation.CommonServices;
using Siemens.Automation.Desktop;
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
  ///<summary>Description: CustomAccessibilityObject for BreakpointListBox</summary>
  internal class BreakpointListBoxAccessibleObject : Siemens.Automation.UI.Controls.ListBoxAccessibleObject
  {
    private readonly BreakpointListControl m_BreakpointList;
    /// <summary>
    /// Stays null until Init is called, so Parent returns null before that call.
    /// </summary>
    private AccessibleObject m_ParentAccessibleObject;

    #region Lifecycle

    /// <summary>
    /// Instance construction
    /// </summary>
    /// <param name="breakpointList"></param>
    public BreakpointListBoxAccessibleObject(BreakpointListControl breakpointList)
      : base(breakpointList, Siemens.Automation.UI.Controls.ListBoxType.Multiform, null, 0)
    {
      m_BreakpointList = breakpointList;
      base.Name = breakpointList.Name;
    }

    /// <summary>
    /// provids the parent accesiible object once reference was set
    /// </summary>
    /// <param name="parent"></param>
    public void Init(AccessibleObject parent)
    {
      m_ParentAccessibleObject = parent;
    }
    #endregion

    #region AccessibleObject members
    /// <summary>
    /// Overridden <see cref="AccessibleObject.Description"/> 
    /// </summary>
    public override string Description
    {
      get
      {
        string baseDesciptions = base.Description;
        // Example: base "List;Labels=A" gives index 4 and result "PEListBox;Labels=A"; without a
        // semicolon the result is just "PEListBox".
        int plLabelsStart = baseDesciptions.IndexOf(';');

        if (plLabelsStart >= 0)
          return string.Format("PEListBox{0}", baseDesciptions.Substring(plLabelsStart));

        return "PEListBox";
      }
    }

    /// <summary>
    /// Overridden <see cref="AccessibleObject.Parent"/> 
    /// </summary>
    public override AccessibleObject Parent
    {
      get
      {
        return m_ParentAccessibleObject;
      }
    }

    #endregion

    #region ListBoxAccessibleObject overrides

    protected override AccessibleObject CreateItemAccessibleObject(int itemIndex)
    {
      // Indices outside 0 to Count-1 yield null instead of an item object.
      if (itemIndex >= 0 && itemIndex < m_BreakpointList.Items.Count)
        return new BreakpointListBoxItemAccessibleObject(this, m_BreakpointList, itemIndex);

      return null;
    }
    #endregion
  }
}
