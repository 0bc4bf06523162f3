/*
 * Adds an error-change callback to IEventBroadcast, so one implementer receives both interface
 * changes and error changes for an IIECPLObject.
 */
namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  public interface IErrorChangedEventBroadcast :
    IEventBroadcast
  {
    void OnErrorChanged(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject, bool insideUndo, ErrorEventArgs errorEventArgs);
  }
}
