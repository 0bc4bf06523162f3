/*
 * Callback for interface changes of one IIECPLObject: deleted, added and changed entries arrive as
 * three separate collections in one call, along with an insideUndo flag.
 */
namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using System.Collections.Generic;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  public interface IEventBroadcast
  {
    void OnInterfaceChanged(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject, bool insideUndo, ICollection<DeletedEventArgs> deletedEventArgs, ICollection<AddedEventArgs> addedEventArgs, ICollection<ChangedEventArgs> changedEventArgs);
  }
}
