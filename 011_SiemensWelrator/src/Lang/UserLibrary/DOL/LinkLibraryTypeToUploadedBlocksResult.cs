/*
 * Result holder: Success starts as true, and FailedUploadObjects starts as an empty HashSet, so an
 * object added twice appears once.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.UserLibrary.DOL
{
  /// <summary>
  /// Internal implementation of ILinkLibraryTypeToUploadedBlocksResult
  /// </summary>
  internal class LinkLibraryTypeToUploadedBlocksResult : ILinkLibraryTypeToUploadedBlocksResult
  {
    public bool Success { get; internal set; } = true;

    public ICollection<ICoreObject> FailedUploadObjects { get; } = new HashSet<ICoreObject>();
  }
}
