/*
 * Declares a disposable lookup that answers, for an absolute offset and an F_COVER Direction,
 * which IFModule and IFChannel the offset falls in, and which modules and channels a UDT at a base
 * address touches. The Try methods return a bool and hand their results back through out
 * parameters, while GetModuleFor and GetModulesFor return their results directly. It also hands
 * out an ICoverModelNavigationCache for each IFDataBlock.
 */
using System;
using System.Collections.Generic;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using CompileInterface = Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface ICoverCache : IDisposable
    {
        /// <summary>
        /// Returns the channel, the qualifier-range flag and the module in one call;
        /// TryGetChannelFor returns the same results without the module.
        /// </summary>
        bool TryGetModuleAreaAndChannelFor(uint absOffset, FOM.Supplements.DriverConcepts.F_COVER.Direction direction, out FOM.IFChannel fChannel, out bool isInQualifierRange, out FOM.IFModule fModule);
        bool TryGetChannelFor(uint absOffset, FOM.Supplements.DriverConcepts.F_COVER.Direction direction, out FOM.IFChannel fChannel, out bool isInQualifierRange);
        bool TryGetUdtPeripheryInformationFor(FOM.IUdt udt, uint baseAdress, FOM.Supplements.DriverConcepts.F_COVER.Direction direction, out IUdtPeripheryInformation udtPeripheryInformation);
        IEnumerable<Tuple<uint, FOM.IFModule>> GetAllModulesForFudt(FOM.IUdt udt, uint baseAdress, FOM.Supplements.DriverConcepts.F_COVER.Direction direction);
        bool TryGetModuleFor(uint absOffset, FOM.Supplements.DriverConcepts.F_COVER.Direction direction, out FOM.IFModule fModule);
        /// <summary>
        /// Takes a start offset and an end offset, so one access range can yield several modules.
        /// </summary>
        IEnumerable<FOM.IFModule> GetModulesFor(uint absStartOffset, uint absEndOffset, FOM.Supplements.DriverConcepts.F_COVER.Direction direction);
        FOM.IFModule GetModuleFor(uint absOffset, FOM.Supplements.DriverConcepts.F_COVER.Direction direction);
        IDictionary<FOM.IFDataMember, CompileInterface.ICompileInterfaceMember> GetCodedQualifiersOrValuesForSubChannelsOfUdtMap(uint overallBitAddress, FOM.Supplements.DriverConcepts.F_COVER.Direction direction, FOM.IUdt udt, Safety.Interface.KnowHow.ILibraryKnowHowPlus libraryKnowHowPlus);
        FOM.SafetyDiversity.IDiverseModuleBitAddresses DiverseModuleBitAddresses { get; }
        ICoverModelNavigationCache GetCoverModelNavigationCache(FOM.IFDataBlock dataBlock);
        /// <summary>
        /// Takes an int base address, while the other lookups take uint offsets, so a uint above
        /// 2147483647 does not fit without a checked conversion.
        /// </summary>
        long GetAssociatedHwIdentifier(int baseAddress);
    }
}
