// Stand-in for the host framework: the meta of a project, with the meta packages loaded into it.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public interface IProjectMeta
    {
        IEnumerable<IPackageInfo> Packages { get; }
    }
}
