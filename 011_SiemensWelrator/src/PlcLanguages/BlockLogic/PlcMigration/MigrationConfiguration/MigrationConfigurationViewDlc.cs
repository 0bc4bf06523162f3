/*
 * Holds the view settings passed in as payload and hands them to the user control it creates, so
 * SetPayload must run before CreateViewControl.
 */
using Siemens.Automation.FrameApplication.ViewManager;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration.MigrationConfiguration
{
  internal class MigrationConfigurationViewDlc : AbstractViewDlc<MigrationConfigurationUserControl>
  {
    protected override MigrationConfigurationUserControl CreateViewControl()
    {
      m_Control = new MigrationConfigurationUserControl();
      m_Control.SetPayload(m_ViewSettingsData);

      return m_Control;
    }

    public override void SetPayload(object payload)
    {
      // A payload of any other type makes this cast throw InvalidCastException.
      m_ViewSettingsData = (MigrationConfigurationViewSettings)payload;
    }

    private MigrationConfigurationUserControl m_Control;
    private MigrationConfigurationViewSettings m_ViewSettingsData;
  }
}
