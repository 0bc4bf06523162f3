namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.Basics.Services;
  using Siemens.Automation.UI.Controls.Grid;
  using Siemens.Automation.UI.Dpi;
  using Siemens.TechTrace.Device.Plc.S71500.Configuration;
  using Siemens.TechTrace.Editor.Common;
  using System;
  using System.Windows.Forms;

  /// <summary>This class provides a normal grid for displaying the trigger tags.</summary>
  internal sealed class SignalsController
  {
    private readonly IServiceProvider m_DeviceLogic;             // the services provided by the business logic
    private GridSubView m_GridSubView;                           // represents the view (control)
    private SignalsLineCollection m_SignalsLineCollection;       // contain the data that are displayed

    /// <summary>Constructs the grid in the background.</summary>
    internal SignalsController(IServiceProvider deviceLogicServices)
    {
      ExceptionHelper.ThrowIfNull(deviceLogicServices, "deviceLogicServices");
      this.m_DeviceLogic = deviceLogicServices;
    }

    /// <summary>This method wires the control to the grid.</summary>
    public void ControlInfoProvider(Control control)
    {
      // A new line collection and grid view are created on every call; the earlier view is not
      // disposed here.
      this.m_SignalsLineCollection = new SignalsLineCollection(this.m_DeviceLogic);
      IWorkingContext viewContext = BusinessLogicHelper.GetService<Siemens.TechTrace.Editor.Common.ViewModel.PvcContentDescription>(this.m_DeviceLogic).ViewWorkingContext;
      IBaseConfigurationContainer configurationContainer = BusinessLogicHelper.GetService<IBaseConfigurationContainer>(this.m_DeviceLogic);
      this.m_GridSubView = new GridSubView(viewContext, this.m_SignalsLineCollection, configurationContainer);

      // The double cast through object is needed because the view's Control is typed as a Control
      // and not directly as Grid.
      IGridSelection gridSelection = ((Grid)(object)this.m_GridSubView.Control).Body.SelectionManager;
      // The line collection needs the grid's selection manager, so this can only be set after the
      // view exists.
      m_SignalsLineCollection.SelectionManager = gridSelection;

      // The grid view is disposed together with the host control; ControlDisposed unsubscribes
      // itself to release the reference.
      control.Disposed += this.ControlDisposed;

      DpiAwarenessHelper.AddControl(control, this.m_GridSubView.Control);
    }

    /// <summary>The control is going to be disposed.</summary>
    private void ControlDisposed(object sender, EventArgs e)
    {
      Control control = sender as Control;
      if (control != null)
      {
        control.Disposed -= this.ControlDisposed;

        this.m_GridSubView.Dispose();
      }
    }
  }
}
