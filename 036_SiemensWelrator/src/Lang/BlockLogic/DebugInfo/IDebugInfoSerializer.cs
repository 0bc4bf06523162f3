using System;
using System.IO;

namespace Siemens.Welrator.Lang.BlockLogic.DebugInfo
{
    /// <summary>
    /// Writes the debug information of a block in one data version.
    /// </summary>
    public interface IDebugInfoSerializer
    {
        Version DataVersion { get; }

        void Serialize(Stream stream);
    }
}
