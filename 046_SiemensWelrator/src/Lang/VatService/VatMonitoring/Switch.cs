using System;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
  /// <summary>
  /// Two-state switch: Enabled allows use, IsActive is on or off. Enabled changes always notify,
  /// even if unchanged.
  /// </summary>
  internal class Switch : ISwitch
  {
    public bool Enabled { get; private set; }

    public bool IsActive { get; private set; }

    /// <summary>
    /// Enables the switch
    /// </summary>
    public void Enable()
    {
      this.Enabled = true;
      this.OnEnabledChange?.Invoke();
    }

    private ISwitchStateNotifcation SwitchNotification { get; }

    /// <summary>
    /// Disables the switch
    /// </summary>
    public void Disable()
    {
      this.Enabled = false;
      this.OnEnabledChange?.Invoke();
    }

    /// <summary>
    /// Switches the switch ON (e.g. enable monitoring)
    /// </summary>
    public void SwitchOn()
    {
      // SwitchOn and SwitchOff notify only on a real change, unlike Toogle, which always notifies.
      if (!this.IsActive)
      {
        this.IsActive = true;
        this.OnSwitchChange?.Invoke();
      }
    }

    /// <summary>
    /// Switches the switch OFF (e.g. disable monitoring)
    /// </summary>
    public void SwitchOff()
    {
      if (this.IsActive)
      {
        this.IsActive = false;
        this.OnSwitchChange?.Invoke();
      }
    }

    /// <summary>
    /// Toggles the switch ON/OFF (e.g. disable/enable monitoring)
    /// </summary>
    public void Toogle()
    {
      this.IsActive = !this.IsActive;
      this.OnSwitchChange?.Invoke();
    }

    private Action OnEnabledChange { get; }

    private Action OnSwitchChange { get; }

    internal Switch(bool enabledInitialState, ISwitchStateNotifcation switchNotification, Action onEnabledChange, Action onSwitchChange)
    {
      if (switchNotification == null)
      {
        throw new ArgumentNullException(nameof(switchNotification));
      }

      // Initial square button is unchecked
      this.IsActive = false;

      this.Enabled = enabledInitialState;

      this.SwitchNotification = switchNotification;
      // External notifications only change Enabled, never IsActive.
      this.SwitchNotification.Changed += this.OnSwitchChanged;
      // Both callbacks may be null, as they are called with null checks.
      this.OnEnabledChange = onEnabledChange;
      this.OnSwitchChange = onSwitchChange;
    }

    private void OnSwitchChanged(bool enabled)
    {
      if (enabled)
      {
        this.Enable();
      }
      else
      {
        this.Disable();
      }
    }
  }
}
