/*
 * Holds an old and a new callee number together with the callee's TypeClass. All three properties
 * stay publicly settable after construction, so a caller can change any of them later.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Update information of call types/functions
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("OldCalleeNumber {OldCalleeNumber} - NewCalleeNumber {NewCalleeNumber}")]
    internal sealed class CallUpdateInfo
    {
        public ushort NewCalleeNumber { get; set; }

        public ushort OldCalleeNumber { get; set; }

        public TypeClass CalleeBlockType { get; set; }

        public CallUpdateInfo(TypeClass calleeBlockType, ushort oldCalleeNumber, ushort newCalleeNumber)
        {
            this.CalleeBlockType = calleeBlockType;
            this.OldCalleeNumber = oldCalleeNumber;
            this.NewCalleeNumber = newCalleeNumber;
        }

        /// <summary>
        /// The BlockClass is converted through TypeSystemUtilities.BlockType2OperandType, with
        /// false as the second argument. Because of this, both constructors store the callee type
        /// in the same TypeClass form.
        /// </summary>
        public CallUpdateInfo(BlockClass calleeBlockType, ushort oldCalleeNumber, ushort newCalleeNumber)
        {
            this.CalleeBlockType = TypeSystemUtilities.BlockType2OperandType(calleeBlockType, false);
            this.OldCalleeNumber = oldCalleeNumber;
            this.NewCalleeNumber = newCalleeNumber;
        }
    }

}
