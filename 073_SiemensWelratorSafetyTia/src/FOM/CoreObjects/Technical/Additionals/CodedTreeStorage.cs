/*
 * Pairs a settable flag with a storage bound to one block, and gives the pair value equality: two
 * instances are equal when the flags match and the stored member-to-section entries match.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class CodedTreeStorage : ICodedTreeStorage
    {
        public CodedTreeStorage(IFBlock fBlock)
        {
            VirtualInterfaceStorage = new VirtualInterfaceStorage(fBlock);
        }

        public bool AlwaysNeedsDCorr { get; set; }

        public IVirtualInterfaceStorage VirtualInterfaceStorage { get; }

        public bool Equals(ICodedTreeStorage other)
        {
            return other != null && other.AlwaysNeedsDCorr.Equals(AlwaysNeedsDCorr)
                                 && other.VirtualInterfaceStorage.Equals(VirtualInterfaceStorage);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ICodedTreeStorage);
        }

        public override int GetHashCode()
        {
            // The hash covers both parts that Equals compares, and it changes as members are added
            // to the storage.
            return AlwaysNeedsDCorr.GetHashCode() ^ VirtualInterfaceStorage.GetHashCode();
        }
    }
}
