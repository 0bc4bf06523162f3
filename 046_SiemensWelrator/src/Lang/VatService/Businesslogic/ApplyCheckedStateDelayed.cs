using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
  /// <summary>
  /// This class provides methods to apply the checked state to a list of objects implements IVarValue.
  /// </summary>
  /// <remarks>This helper class was implemented to apply the checked state of a VarValue sorted by it's category.
  /// Apply the check state is sorted this way, because during the apply of the checked stat for the address all VarValues must be already there.</remarks>
  internal class ApplyCheckedStateDelayed : IApplyCheckedStateDelayed
  {
    private IList<IVarValueInternal> m_Values = new List<IVarValueInternal>();

    /// <summary>
    /// Adds the given IVarValue to the list of values that shall checked state after all varValues are in collection.
    /// </summary>
    public void Add(IVarValueInternal value)
    {
      if (value == null)
        throw new ArgumentNullException("value");

      if (value.IsDisposed)
        throw new ArgumentException("The value object is already disposed", "value");

      // ensure that the value is not already in the list
      if (!m_Values.Contains(value))
        m_Values.Add(value);
    }

    /// <summary>
    /// Applies the checked state to all IVarValue in the list.
    /// </summary>
    /// <remarks>This method applies the checked stated first to all values without collisions and afterwards to all values with collision.</remarks>
    public void ApplyCheckedState()
    {
      // all values without collisions first
      foreach (IVarValueInternal value in m_Values)
      {
        // The condition reads as "HasCheckedCollision is not true", which selects exactly the
        // values left out of the second pass.
        if (!value.IsDisposed && !value.Storage.HasCheckedCollision == true)
        {
          ((IVarAddressInternal)value.Line.Address).UpdateFitForJobStatus();
          value.ApplyCheckedState(false);
        }
      }

      // the values with collisions
      foreach (IVarValueInternal value in m_Values)
      {
        // Values with collisions go last, after all values without collisions have been applied.
        if (!value.IsDisposed && value.Storage.HasCheckedCollision == true)
        {
          ((IVarAddressInternal)value.Line.Address).UpdateFitForJobStatus();
          value.ApplyCheckedState(false);
        }
      }

      // Clearing the list lets the same instance collect values for the next load.
      m_Values.Clear();
    }
  }
}
