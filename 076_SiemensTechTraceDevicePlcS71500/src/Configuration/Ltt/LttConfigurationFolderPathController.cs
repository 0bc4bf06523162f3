/*
 * Wires a button to the FolderPath property of the device's configuration container. The
 * constructor looks up the property adapter once. InitializeButton binds a given Button to it
 * through a ButtonFacade, and each click shows a folder selection dialog seeded with the current
 * value, writing the chosen path back only on OK. When the button is disposed, the facade and
 * click handler are released.
 */
using System.Windows.Forms;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Win32.FolderSelection;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.UI.Control;

using Button = Siemens.Automation.UI.Controls.Button;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
  internal class LttConfigurationFolderPathController : DpiAwareUserControl
  {
    Button m_OpenDialogButton;
    ButtonFacade m_OpenDialogButtonFacade;
    IPropertyAdapter FolderPathPropertyAdapter { get; }

    internal LttConfigurationFolderPathController(System.IServiceProvider deviceLogicServices)
    {
      // If the service is missing or is not an IPropertyContainer, the adapter stays null, so the
      // dialog opens without a path and its result is discarded.
      var container = BusinessLogicHelper.GetService<IBaseConfigurationContainer>(deviceLogicServices) as IPropertyContainer;
      if (container != null)
      {
        FolderPathPropertyAdapter = container["FolderPath"];
      }
    }

    /// <summary>
    /// Initializes the receiving control.
    /// </summary>
    /// <param name="control">A valid Control instance.</param>
    public void InitializeButton(Control control)
    {
      var button = control as Button;
      // Controls of other types are ignored and nothing is wired.
      if (button != null)
      {
        m_OpenDialogButton = button;
        m_OpenDialogButton.Click += OnOpenDialogButtonClick;
        m_OpenDialogButtonFacade = new ButtonFacade(m_OpenDialogButton) { Adapter = FolderPathPropertyAdapter };
        control.Disposed += ButtonControlDisposed;
      }
    }

    void OnOpenDialogButtonClick(object sender, System.EventArgs e)
    {
      if (sender is Button)
      {
        using (var dialog = new FolderSelectionDialog())
        {
          dialog.SelectedPath = (string)FolderPathPropertyAdapter?.PropertyValue;
          // Passing the parent form as owner makes the dialog modal over it.
          var result = dialog.ShowDialog(ParentForm);
          if (result == DialogResult.OK)
          {
            if (FolderPathPropertyAdapter != null)
            {
              FolderPathPropertyAdapter.PropertyValue = dialog.SelectedPath;
            }
          }
        }
      }
    }

    void ButtonControlDisposed(object sender, System.EventArgs e)
    {
      var control = sender as Control;
      if (control != null)
      {
        // Unhooks itself first so teardown cannot run again, then disposes the facade before the
        // button.
        control.Disposed -= ButtonControlDisposed;

        if (m_OpenDialogButtonFacade != null)
        {
          m_OpenDialogButtonFacade.Dispose();
          m_OpenDialogButtonFacade = null;
        }

        if (m_OpenDialogButton != null)
        {
          m_OpenDialogButton.Click -= OnOpenDialogButtonClick;
          m_OpenDialogButton.Dispose();
          m_OpenDialogButton = null;
        }
      }
    }
  }
}
