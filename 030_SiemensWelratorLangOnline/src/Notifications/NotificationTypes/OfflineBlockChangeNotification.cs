/*
 * Immutable value carrying three block sequences: added, modified and deleted. The constructor
 * rejects a null sequence with ArgumentNullException but accepts empty ones.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Online.DomainModel;


namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
  internal struct OfflineBlockChangeNotification
  {
    public IEnumerable<ISoftwareBlock> AddedBlocks { get; }
    public IEnumerable<ISoftwareBlock> ModifiedBlocks { get; }
    public IEnumerable<ISoftwareBlock> DeletedBlocks { get; }

    public OfflineBlockChangeNotification(IEnumerable<ISoftwareBlock> addedBlocks,
                                          IEnumerable<ISoftwareBlock> modifiedBlocks,
                                          IEnumerable<ISoftwareBlock> deletedBlocks)
    {
      if (addedBlocks == null)
        throw new ArgumentNullException("addedBlocks");

      if (modifiedBlocks == null)
        throw new ArgumentNullException("modifiedBlocks");

      if (deletedBlocks == null)
        throw new ArgumentNullException("deletedBlocks");

      // The sequences are stored by reference, so a lazy sequence is evaluated by each reader
      // rather than here.
      AddedBlocks = addedBlocks;
      ModifiedBlocks = modifiedBlocks;
      DeletedBlocks = deletedBlocks;
    }
  }
}
