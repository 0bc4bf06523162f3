using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    /// <summary>
    /// The make live propagation, as its users call it.
    /// </summary>
    public interface IMakeLivePropagation
    {
        void Stop();

        void ForceMakeRunDueToChangesInFileSystemOnStart(IEnumerable<string> plcsWithChangesInFileSystemWhileProjectClosed);

        void Start();
    }
}
