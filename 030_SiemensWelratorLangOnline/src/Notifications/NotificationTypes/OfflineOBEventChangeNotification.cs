/*
 * Wraps a sequence of blocks; the factory's OB event callback builds one per reported batch, and a
 * null sequence throws while an empty one is accepted.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
  internal struct OfflineOBEventChangeNotification
  {
    public IEnumerable<ISoftwareBlock> Blocks { get; }

    public OfflineOBEventChangeNotification(IEnumerable<ISoftwareBlock> blocks)
    {
      if (blocks == null)
        throw new ArgumentNullException("blocks");

      Blocks = blocks;
    }
  }
}
