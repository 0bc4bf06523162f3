using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Encapsulates events that are raised on an IMemberObject that is part of an IBlockInterface
   /// </summary>
   [PublicUse]
   public interface IEventManagement
   {
      /// <summary>
      /// Raised when a member of the interface is added.
      /// </summary>
      /// <remarks>The interface object that is returned in the event args describes the added member</remarks>
      event EventHandler<AddedEventArgs> Added;
      /// <summary>
      /// Raised when a member of the interface is changed.
      /// </summary>
      /// <remarks>The interface object that is returned in the event args describes the changed member</remarks>
      event EventHandler<ChangedEventArgs> Changed;
      /// <summary>
      /// Raised when a member of the interface is deleted.
      /// </summary>
      /// <remarks>The interface object that is returned in the event args describes the (already) deleted member</remarks>
      event EventHandler<DeletedEventArgs> Deleted;
      ///<summary>
      /// Raised if the property "Errors" of a member of the interface changes.
      /// </summary>
      event EventHandler<ErrorEventArgs> ErrorChanged;
   }
}
