namespace Siemens.Welrator.PlcLanguages.DebugShared
{
    /// <summary>
    /// The mc7 plus code condition of the PLC languages (named by DebugTrigger).
    /// </summary>
    public class MC7PlusCodeCondition
    {
        /// <summary>The MC7 plus code the trigger runs as its condition.</summary>
        public byte[] MC7plusBuffer { get; set; }

        /// <summary>The global bytes the condition's code uses (e.g. an edge flag).</summary>
        public uint TriggerGlobalBytes { get; set; }

        /// <summary>The frame slots the condition's code uses.</summary>
        public Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LocalNativeRessources TriggerFrameSlots { get; set; }

        /// <summary>How many block pointers the condition's code copies.</summary>
        public uint BlockPointerCopies { get; set; }

        /// <summary>The structure signatures of the blocks the condition reads, checked by the device.</summary>
        public ITisPlusCodeAddress[] Signatures { get; set; }

        /// <summary>Whether the condition holds no code.</summary>
        public bool IsEmpty()
        {
            return MC7plusBuffer == null || MC7plusBuffer.Length == 0;
        }
    }
}
