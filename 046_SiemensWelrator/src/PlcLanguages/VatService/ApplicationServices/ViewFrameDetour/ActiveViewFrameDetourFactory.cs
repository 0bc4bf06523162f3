/*
 * Holds one view frame and, on each Create call, returns a disposable from the frame application's
 * ActiveViewDetourFactory that is created for that frame.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.ViewFrameDetour
{
  using Siemens.Automation.FrameApplication;
  using ViewManager = Siemens.Automation.FrameApplication.ViewManager;

  using System;

  internal class ActiveViewFrameDetourFactory
  {
    private IViewFrame ViewFrame { get; }

    public ActiveViewFrameDetourFactory(IViewFrame viewFrame)
    {
      if (viewFrame == null)
      {
        throw new ArgumentNullException(nameof(viewFrame));
      }

      ViewFrame = viewFrame;
    }

    public IDisposable Create()
    {
      return ViewManager.ActiveViewDetourFactory.Create(ViewFrame);
    }
  }
}
