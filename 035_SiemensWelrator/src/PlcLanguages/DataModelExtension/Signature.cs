using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// Where the binary data of an extension data bag came from: a 256-bit hash kept as four
    /// 64-bit fragments, first to last.
    /// </summary>
    [PublicUse]
    public struct Signature
    {
        public Signature(ulong fragment1, ulong fragment2, ulong fragment3, ulong fragment4)
        {
            Fragment1 = fragment1;
            Fragment2 = fragment2;
            Fragment3 = fragment3;
            Fragment4 = fragment4;
        }

        public ulong Fragment1 { get; }

        public ulong Fragment2 { get; }

        public ulong Fragment3 { get; }

        public ulong Fragment4 { get; }
    }
}
