using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
  /// <summary>
  /// Provides logic to handle the ModifyValue and ForceValue on address change.
  /// </summary>
  /// <remarks>The main logic in this class is to uncheck the ModifyValue and ForceValue before the address change and
  /// then after the address change carry the check state over.</remarks>
  internal class HandleValueOnAddressChange : IHandleValueOnAddressChange
  {
    private bool m_ContainsCachedCheckedStates;
    private bool m_ApplyUserIntention;
    private bool m_WasCheckedUserValue;

    private VarLine Line
    {
      get;
      set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public HandleValueOnAddressChange(IVarLine line)
    {
      Line = (VarLine)line;
    }

    /// <summary>
    /// Unchecks the value objects belonging to the given line to chache the check state for the address change.
    /// </summary>
    /// <param name="applyUserIntention">There are two different ways to unchecke the VarValue objects:
    /// true - this is realized by setting the Checked property.
    /// false - this is realized by calling the method RemoveValueFromList which will not effecting the checked state.</param>
    public void UnCheckValuesBeforeChange(bool applyUserIntention)
    {
      IVarValueInternal monitorValue = Line.MonitorValue;
      if (monitorValue == null)
        return;

      // The flag is set only when the line has a monitor value, so a line without one leaves
      // nothing for CheckValuesAfterChange to restore.
      m_ContainsCachedCheckedStates = true;

      // The chosen mode is stored because CheckValuesAfterChange must use the same mode when it
      // restores the states.
      m_ApplyUserIntention = applyUserIntention;
      UnCheck(monitorValue);

      // Only one user value is handled: the modify value if there is one, otherwise the force
      // value.
      IVarValueInternal userWriteValue = Line.ModifyValue ?? Line.ForceValue;
      if (userWriteValue == null)
        return;

      // The user value's own state is saved before unchecking. The monitor value is always
      // restored as checked, so its state is not saved.
      m_WasCheckedUserValue = userWriteValue.Checked;
      UnCheck(userWriteValue);
    }

    /// <summary>
    /// Unchecks the given value.
    /// </summary>
    /// <param name="value">The value to uncheck.</param>
    private void UnCheck(IVarValueInternal value)
    {
      if (m_ApplyUserIntention)
        value.Checked = false;
      else
        value.RemoveValueFromList(true);
    }

    /// <summary>
    /// Known checked states are carried over to the changed VarValues object.
    /// </summary>
    public void CheckValuesAfterChange()
    {
      if (m_ContainsCachedCheckedStates == false)
        return;

      IVarValueInternal monitorValue = Line.MonitorValue;
      if (monitorValue != null)
      {
        // In user-intention mode the monitor value is always checked again, even if it was
        // unchecked before the change.
        Check(monitorValue, true);
      }

      IVarValueInternal userWriteValue = Line.ModifyValue ?? Line.ForceValue; ;
      if (userWriteValue != null)
      {
        Check(userWriteValue, m_WasCheckedUserValue);
      }

      // Resetting both fields makes a second call without a new uncheck do nothing.
      m_ContainsCachedCheckedStates = false;
      m_WasCheckedUserValue = false;
    }

    /// <summary>
    /// Checks/Unchecks the given value depending on the given flag wasChecked.
    /// </summary>
    /// <param name="value">The value to check.</param>
    /// <param name="wasChecked">The flag check state.</param>
    private void Check(IVarValue value, bool wasChecked)
    {
      if (m_ApplyUserIntention)
      {
        if (value.Checked != wasChecked)
          value.Checked = wasChecked;
      }
      else
        value.ApplyCheckedState(true);
    }
  }
}
