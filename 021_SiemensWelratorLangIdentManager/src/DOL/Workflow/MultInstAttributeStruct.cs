using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.ProgUnit.Enums;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// Offsets and bit sizes for access to a multi-instance member.
    /// </summary>
    internal struct MultInstAttributeStruct
    {
        public uint AbsOffset;
        /// <summary>
        /// RelOffset is held separately from AbsOffset.
        /// </summary>
        public uint RelOffset;
        public uint VolatileAbsOffset;
        public uint ClassicAbsOffset;
        public uint RetainAbsOffset;
        public uint VolatileBitSize;
        public uint ClassicBitSize;
        public uint RetainBitSize;
        public ParameterArea ParameterArea;
        public uint BitSize;
        public bool IsReadOnly;
        public bool FailSafe;
        public IImType SwType;
        public IdentStates IdentState;
    }
}
