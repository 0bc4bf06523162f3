using System.Collections.Generic;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compile unit of an online block, rebuilt from the controller's data.
    /// </summary>
    public interface IOnlineCompileUnit : ICompileUnit
    {
        // jump numbers and corresponding labels
        Dictionary<int, string> Jumps { get; }

        // contains defined code referenced by network
        Dictionary<int, string> Definitions { get; }
    }
}
