using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Debug settings for a single node, found through its UId.
    /// </summary>
    public class NodeDebugInfo
    {
        #region Properties
        public int UId { get; set; }        // UId of the debug node
        public DebugRequestFlags DebugRequestFlag { get; set; }   // Debug level of the debug node
        public ISplSwType Type { get; set; }    // SplSwType of the debug node
        public IAgeProvider AgeProvider { get; set; } // AgeProvider of the debug node
        #endregion
    }
}
