/*
 * Carries the view switches for used addresses, free hardware addresses and the retain toggle; all
 * three start false. TCCollection reads UsedAddresses and RetainToggleState when building its
 * filter.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  public class ViewFilterOptions
  {
    bool m_UsedAddresses = false;
    bool m_FreeHardwareAddresses = false;
    bool m_RetainToggleState = false;

    /// <summary>
    /// Internal, unlike the other two flags, so it can be set only from within this assembly.
    /// </summary>
    internal bool RetainToggleState
    {
      get { return m_RetainToggleState; }
      set { m_RetainToggleState = value; }
    }

    public bool FreeHardwareAddresses
    {
      get { return m_FreeHardwareAddresses; }
      set { m_FreeHardwareAddresses = value; }
    }

    public bool UsedAddresses
    {
      get { return m_UsedAddresses; }
      set { m_UsedAddresses = value; }
    }

  }
}
