using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// A statement whose call info PatchCallInfoForInstructions patched: the statement, its
    /// original call info (restored by UndoCallInfoPatch) and the patched one.
    /// </summary>
    internal class DataPerStatement
    {
        public IAwlStatement Statement { get; set; }

        public ICallInfoInternal OrigCallInfo { get; set; }

        public ICallInfoInternal PatchedCallInfo { get; set; }
    }
}
