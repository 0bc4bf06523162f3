/*
 * Reports overall success and a collection of upload objects that failed.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.UserLibrary.DOL
{
    public interface ILinkLibraryTypeToUploadedBlocksResult
    {
        bool Success { get; }
        ICollection<ICoreObject> FailedUploadObjects { get; }
    }
}
