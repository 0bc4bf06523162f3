/*
 * Bundles, for one IFModule, its ICoverModule with the user-relevant and shadow
 * IDriverCoverInstance, and maps a compile interface member in a data block to its ICoverChannel;
 * ICoverCache.GetCoverModelNavigationCache hands one out per IFDataBlock.
 */
using CompileInterface = Siemens.Welrator.Safety.Interface.CompileInterface;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface ICoverModelNavigationCache
    {
        FOM.IFModule FModule { get; }
        FOM.Supplements.DriverConcepts.F_COVER.ICoverModule CoverModule { get; }
        FOM.Supplements.DriverConcepts.F_COVER.IDriverCoverInstance UserRelevantInstance { get; }
        FOM.Supplements.DriverConcepts.F_COVER.IDriverCoverInstance ShadowInstance { get; }
        FOM.Supplements.DriverConcepts.F_COVER.ICoverChannel GetCoverChannelFor(CompileInterface.ICompileInterfaceMember member, FOM.IFDataBlock dataBlock);
    }
}
