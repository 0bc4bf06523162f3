using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// The system block usage info, as its users call it: which system blocks of a target the program uses, and by
    /// which blocks.
    /// </summary>
    public interface ISystemBlockUsageInfo
    {
        /// <summary>The system blocks (of the target's system blocks folder) that are used.</summary>
        IList<ICoreObject> GetSystemLibraryObjects(ICoreObject controllerTarget);

        /// <summary>The blocks that use the system block.</summary>
        IEnumerable<ICoreObject> GetUsingBlocks(ICoreObject systemElement);
    }
}
