using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Planning
{
    /// <summary>An attribute a related object must have, with the ranges its value must lie in.</summary>
    public interface IRequiredValueInfo
    {
        string Name { get; }

        IEnumerable<IRangeInfo> Ranges { get; }
    }
}
