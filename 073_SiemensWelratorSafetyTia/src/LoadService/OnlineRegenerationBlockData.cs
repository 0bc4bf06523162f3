/*
 * Immutable holder for one F-block's regeneration facts. The constructor stores the block, its
 * interface signature and three flags: use in the F-program, relevance for certification, and
 * membership in a test library type. Each getter returns its stored value unchanged.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class OnlineRegenerationBlockData : IOnlineRegenerationBlockData
    {
        public OnlineRegenerationBlockData(bool usedInFProgram, bool relevantForCertification, IFBlock fBlock, uint interfaceSignature, bool isInTestLibraryType)
        {
            UsedInFProgram = usedInFProgram;
            RelevantForCertification = relevantForCertification;
            FBlock = fBlock;
            InterfaceSignature = interfaceSignature;
            IsInTestLibraryType = isInTestLibraryType;
        }

        public IFBlock FBlock { get; }
        public bool UsedInFProgram { get; }
        public bool RelevantForCertification { get; }
        public uint InterfaceSignature { get; }
        public bool IsInTestLibraryType { get; }
    }
}
