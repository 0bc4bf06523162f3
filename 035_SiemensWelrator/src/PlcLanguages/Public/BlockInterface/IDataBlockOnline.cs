using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Encapsules online access to a datablock. This interface is the 
   /// equivalent to the ISymbolistBlock, but for Datablocks.
   ///
   /// Note that the SimulatedBlockOnline object returned by ISymbolicBlock.Online
   /// always implements ISymbolicBlockOnline_DB.
   /// </summary>
   [PublicUse]
   public interface IDataBlockOnline
   {
      /// <summary>
      /// Returns true if the datablock is opened by a simulator or the gateway.
      /// </summary>
      bool IsOnline { get; }

      /// <summary>
      /// Returns true if the datablock is opened by the debugger.
      /// </summary>
      bool IsDebugDeviceOnline { get; }

      /// <summary>
      /// Raised when the state of the IsOnline property changes.
      /// </summary>
      event EventHandler IsOnlineChanged;

      /// <summary>
      /// Signals that the block monitor jobs require a restart.
      /// </summary>
      event EventHandler RestartMonitorJob;
   }
}
