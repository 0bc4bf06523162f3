/*
 * Hosts a FavouritesControl as a view and gives it the working context and view frame when the
 * control is created. Command routing is answered by the control, and local selection by a
 * selection provider that is built on first request and disposed on close. Tooltip requests and
 * link clicks are passed on to the control while it exists.
 */
#region using statements

using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.UI;

using Siemens.Automation.UI.Controls;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.Lang.BlockHandling;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
  public class FavouritesView : AbstractViewDlc<FavouritesControl>, IFavoritesView
  {
    private LocalSelectionProvider m_SelectionProvider;
    private LocalSelectionProvider SelectionProvider
    {
      get
      {
        if (m_SelectionProvider == null)
        {
          m_SelectionProvider = new LocalSelectionProvider();
          // The new provider is given an empty selection, so it holds a defined value from its
          // first use.
          m_SelectionProvider.SetSelection(String.Empty, string.Empty, new string[] { string.Empty });
        }

        return m_SelectionProvider;
      }
    }

    /// <summary>
    /// This explicit implementation exposes the control only through the IFavoritesView interface.
    /// </summary>
    FavouritesControl IFavoritesView.FavoritesControl => base.Control;

    protected override FavouritesControl CreateViewControl()
    {
      var control = new FavouritesControl();

      control.WorkingContext = this.WorkingContext;
      control.ViewFrame = this.ViewFrame;

      return control;
    }

    protected override Object GetService(Type serviceType)
    {
      // Any other service type falls through to the base view.
      if (serviceType == typeof(ICommandTarget))
        return base.Control;
      else if (serviceType == typeof(ILocalSelectionProvider))
        return this.SelectionProvider;
      else
        return base.GetService(serviceType);
    }

    public override void Close()
    {
      m_SelectionProvider?.Dispose();
      // Clearing the field means a later SelectionProvider access builds a new provider instead of
      // returning the disposed one.
      m_SelectionProvider = null;

      base.Close();
    }

    protected override void OnToolTipInfoRequested(ToolTipInfoEventArgs e)
    {
      if (Control != null)
      {
        Control.ToolTipInfoRequestHandler(this, e);
      }
      else
      {
        // Control is null for example if the window is already closed.
      }
    }

    protected override void OnToolTipLinkClicked(LinkClickedEventArgs e)
    {
      if (Control != null)
      {
        Control.LinkClickedHandler(this, e);
      }
      else
      {
        // Control is null for example if the window is already closed.
      }
    }
  }
}
