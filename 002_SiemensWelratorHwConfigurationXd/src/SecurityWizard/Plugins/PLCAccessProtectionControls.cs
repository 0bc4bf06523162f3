/*
 * Supplies the Windows Forms-style controls for the runtime access-control choice and the legacy
 * access-level checkbox. Every property access creates a new control, so each caller gets its own
 * instance.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.UI.Controls;

  /// <summary>
  /// Implementation of <see cref="VELVOTROAccessProtectionControls"/>.
  /// </summary>
  internal class PLCAccessProtectionControls : VELVOTROAccessProtectionControls
  {
    #region Constants
    /// <summary>
    /// Marks the boundaries in radio-button tags of the form "#&lt;name&gt;#&lt;enum value&gt;".
    /// </summary>
    private const string TagSeparator = "#";
    #endregion

    #region Interface VELVOTROAccessProtectionControls

    RadioButton VELVOTROAccessProtectionControls.DisableAccessControlAtRuntime
    {
      get
      {
        return this.InitilizeAccessControlAtRuntimeControl(
                 "DisableAccessControlAtRuntime",
                 SecurityWizardAccessControlAtRuntime.Disable);
      }
    }

    RadioButton VELVOTROAccessProtectionControls.EnableAccessControlAtRuntime
    {
      get
      {
        // Placed 25 units below the Disable button, which uses the default y of 0; both buttons
        // sit at x 185.
        return this.InitilizeAccessControlAtRuntimeControl(
                 "EnableAccessControlAtRuntime",
                 SecurityWizardAccessControlAtRuntime.Enable,
                 25);
      }
    }

    CheckBox VELVOTROAccessProtectionControls.EnableLegacyAccessControlViaAccessLevel
    {
      get
      {
        // Placed at (300, 50), to the right of and below the radio buttons. Its text comes from
        // the SecurityWizardResources entry with the same name.
        return new CheckBox
        {
          AccessibleName = "EnableLegacyAccessControlViaAccessLevel",
          Size = new System.Drawing.Size(330, 20),
          Location = new System.Drawing.Point(300, 50),
          MultiLanguageText = new MultiLanguageString("EnableLegacyAccessControlViaAccessLevel", typeof(SecurityWizardResources)),
          Name = "EnableLegacyAccessControlViaAccessLevel",
        };
      }
    }
    #endregion

    #region Private Methods

    private RadioButton InitilizeAccessControlAtRuntimeControl(string controlName, SecurityWizardAccessControlAtRuntime accessControlAtRuntime, int controlCordinatesY = 0)
    {
      return new RadioButton
      {
        Name = controlName,
        AccessibleName = controlName,
        Size = new System.Drawing.Size(330, 20),
        Location = new System.Drawing.Point(185, controlCordinatesY),
        Tag = TagSeparator + controlName + TagSeparator + ((int)accessControlAtRuntime).ToString(),
      };
    }
    #endregion
  }
}
