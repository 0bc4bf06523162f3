using Siemens.Welrator.Lang.Compiler.Service;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compiler.Plus.CalleeList
{
    /// <summary>
    /// The callee list patcher of blocks that have no callee list (blocks of classic PLCs and the like):
    /// there is nothing to patch, so every patch succeeds and the list counts as consistent.
    /// </summary>
    internal sealed class CalleeListPatcherDummy : ICalleeListPatcher
    {
        public void PatchOwnEntry()
        {
        }

        public bool PatchStructureTimestamp(ushort origNumber, IIECPLObject block)
        {
            return true;
        }

        public bool PatchEntry(IIECPLObject block, ushort oldNumber)
        {
            return true;
        }

        public bool CheckConsistency()
        {
            return true;
        }

        public void Update()
        {
        }
    }
}
