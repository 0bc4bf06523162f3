using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Model.DOLInternal.CompilerInternals
{
    /// <summary>
    /// A local pointer the code expansion shares between accesses, with the statement that grants it:
    /// how far into its area it was accessed (in bits) and whether any access writes through it. The
    /// expansion patches the grant's length and write flag from these at the end.
    /// </summary>
    public sealed class NativeAddressInfo
    {
        internal NativeAddressInfo(INativeIdent localPointer, IPlusStatement initStatement, int maxAccessedBit, bool isWriteNeeded)
        {
            LocalPointer = localPointer;
            InitStatement = initStatement;
            MaxAccessedBit = maxAccessedBit;
            IsWriteNeeded = isWriteNeeded;
        }

        public INativeIdent LocalPointer { get; }

        public IPlusStatement InitStatement { get; }

        public int MaxAccessedBit { get; private set; }

        public bool IsWriteNeeded { get; private set; }

        /// <summary>
        /// Records one more access through the pointer: the end of the access widens the accessed
        /// range, a write makes the grant a write grant.
        /// </summary>
        internal void Update(int offset, int length, bool write)
        {
            if (offset + length > MaxAccessedBit)
            {
                MaxAccessedBit = offset + length;
            }

            IsWriteNeeded |= write;
        }
    }
}
