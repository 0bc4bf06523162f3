/*
 * Maps absolute bit addresses of a fail-safe CPU's process image to the F-modules and F-channels
 * that own them, and to the cover driver objects behind them. Public queries check disposal, then
 * call Resolve, which builds one ModuleArea per module on first use, each holding ChannelArea
 * lists for the input and output directions. Lookups succeed only when exactly one module area,
 * and then exactly one channel area, contains the address. A second lazy map goes from the
 * user-relevant and shadow instance data blocks of each module to a shared
 * CoverModelNavigationCache. Hardware identifiers and diverse module bit addresses are each
 * fetched once and kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Every lookup runs a linear scan over all module areas, so its cost grows with the number of
    /// F-modules on the CPU; the areas are built once and never rebuilt until disposal.
    /// </summary>
    internal class CoverCache : ICoverCache, IDisposable
    {
        #region Fields

        /// <summary>
        /// Supplies the module list for Resolve, the diverse module bit addresses and the core
        /// object passed to the hardware configuration query.
        /// </summary>
        private readonly IFCpu m_FCpu;
        /// <summary>
        /// Empty until the first Resolve call; cleared again by Dispose after each area has been
        /// disposed.
        /// </summary>
        private readonly List<ModuleArea> m_ModuleAreas;
        /// <summary>
        /// Set by Resolve once m_ModuleAreas has been filled, so later queries reuse the same
        /// areas.
        /// </summary>
        private bool m_Resolved;
        private bool m_Disposed;
        /// <summary>
        /// Null until the property is first read, and reset to null by Dispose.
        /// </summary>
        private IDiverseModuleBitAddresses m_DiverseModuleBitAddresses;
        /// <summary>
        /// Null until GetCoverInformations first runs; it must only run after Resolve, because it
        /// is filled from m_ModuleAreas.
        /// </summary>
        private IDictionary<IFDataBlock, ICoverModelNavigationCache> m_CoverInformation;
        /// <summary>
        /// Memoizes GetAssociatedHwIdentifier per base address; Dispose does not clear it.
        /// </summary>
        private readonly Dictionary<int, long> m_HwIdentfierBaseAddressMapCache = new Dictionary<int, long>();
        private readonly IFCpuInfo m_HwcnInfo;

        #endregion

        #region Properties

        /// <summary>
        /// Computed on the first read and then returned unchanged; throws ObjectDisposedException
        /// after Dispose.
        /// </summary>
        public IDiverseModuleBitAddresses DiverseModuleBitAddresses
        {
            get
            {
                this.CheckForDisposed();

                return m_DiverseModuleBitAddresses ?? (m_DiverseModuleBitAddresses = m_FCpu.DetermineDiverseModuleBitAddresses());
            }
        }

        /// <summary>
        /// Each module contributes one entry for its user-relevant block and a second for its
        /// shadow block when it has one, both pointing to the same cache object. Dictionary.Add
        /// throws ArgumentException if two modules report the same block.
        /// </summary>
        private IDictionary<IFDataBlock, ICoverModelNavigationCache> GetCoverInformations()
        {
            if (m_CoverInformation == null)
            {
                m_CoverInformation = new Dictionary<IFDataBlock, ICoverModelNavigationCache>();
                foreach (ModuleArea moduleArea in m_ModuleAreas)
                {
                    ResolveCoverInformation(moduleArea);
                }
            }

            return m_CoverInformation;
        }

        /// <summary>
        /// Throws if the module offers no cover driver module, since coverModule is used without a
        /// null check.
        /// </summary>
        private void ResolveCoverInformation(ModuleArea moduleArea)
        {
            IFModule fModule = moduleArea.FModule;
            ICoverModule coverModule = fModule.GetDriverConceptModule<ICoverModule>();
            IDriverCoverInstance userRelevantInstance = coverModule.UserRelevantInstance;

            IDriverCoverInstance shadowInstance;
            // A false result from TryGetShadowInstance is normalized to null, which the check
            // below and CoverModelNavigationCache both treat as having no shadow.
            if (!coverModule.TryGetShadowInstance(out shadowInstance))
            {
                shadowInstance = null;
            }

            var coverModelNavigationCache = new CoverModelNavigationCache(fModule, coverModule) { UserRelevantInstance = userRelevantInstance, ShadowInstance = shadowInstance, };

            m_CoverInformation.Add((IFDataBlock)userRelevantInstance.Block, coverModelNavigationCache);

            if (shadowInstance != null)
            {
                m_CoverInformation.Add((IFDataBlock)shadowInstance.Block, coverModelNavigationCache);
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Construction only stores references; module areas are built lazily by Resolve on the
        /// first query.
        /// </summary>
        internal CoverCache(IFCpu fCpu, IFCpuInfo hwcnInfo)
        {
            this.m_FCpu = fCpu;
            this.m_HwcnInfo = hwcnInfo;
            m_ModuleAreas = new List<ModuleArea>();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Calling it again is harmless because of the m_Disposed flag; afterwards every query that
        /// calls CheckForDisposed throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                foreach (ModuleArea moduleArea in m_ModuleAreas)
                {
                    moduleArea.Dispose();
                }

                m_DiverseModuleBitAddresses = null;
                this.m_ModuleAreas.Clear();
                m_Disposed = true;
                m_CoverInformation = null;
            }
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        #endregion

        #region ICoverCache

        /// <summary>
        /// Succeeds only when the address lies in exactly one module area and in exactly one
        /// channel area of it, and that area passes the channel's own value or qualifier range
        /// check; on failure all outputs are null or false.
        /// </summary>
        public bool TryGetModuleAreaAndChannelFor(uint absOffset, Direction direction, out IFChannel fChannel, out bool isInQualifierRange, out IFModule fModule)
        {
            this.CheckForDisposed();

            this.Resolve();

            return TryGetModuleAreaAndChannelInternalFor(absOffset, direction, out fChannel, out isInQualifierRange, out fModule);
        }

        public bool TryGetChannelFor(uint absOffset, Direction direction, out IFChannel fChannel, out bool isInQualifierRange)
        {
            this.CheckForDisposed();

            this.Resolve();

            IFModule dummy;
            return TryGetModuleAreaAndChannelInternalFor(absOffset, direction, out fChannel, out isInQualifierRange, out dummy);
        }

        /// <summary>
        /// Unlike GetModuleFor, this needs only a matching module area, so an address in a module's
        /// range but outside all of its channels still yields the module.
        /// </summary>
        public bool TryGetModuleFor(uint absOffset, Direction direction, out IFModule fModule)
        {
            this.CheckForDisposed();

            this.Resolve();

            fModule = null;
            ModuleArea moduleArea;
            if (TryGetModuleAreaFor(absOffset, direction, out moduleArea))
            {
                fModule = moduleArea.FModule;
            }

            return fModule != null;
        }

        /// <summary>
        /// Returns each distinct module touched by the inclusive range; for example, with one
        /// module at input bits 0 to 31 and the range 16 to 40, bit 16 finds it, the inner loop
        /// advances to 31, and bits 32 to 40 are then probed one by one.
        /// </summary>
        public IEnumerable<IFModule> GetModulesFor(uint absStartOffset, uint absEndOffset, Direction direction)
        {
            this.CheckForDisposed();

            this.Resolve();

            var modules = new HashSet<IFModule>();
            // Each address found inside a module skips ahead past the rest of that module's range.
            // Addresses outside every module are stepped one bit at a time. When absEndOffset is
            // uint.MaxValue the loop condition never becomes false.
            for (uint overallBitAddress = absStartOffset; overallBitAddress <= absEndOffset; overallBitAddress++)
            {
                ModuleArea moduleArea;
                if (TryGetModuleAreaFor(overallBitAddress, direction, out moduleArea))
                {
                    modules.Add(moduleArea.FModule);
                    while (overallBitAddress < absEndOffset && moduleArea.IsInRange(overallBitAddress + 1, direction))
                    {
                        overallBitAddress++;
                    }
                }
            }

            return modules.AsEnumerable();
        }

        /// <summary>
        /// Requires both a module and a channel, so an address in a module's range but outside its
        /// channels throws InvalidOperationException here although TryGetModuleFor would succeed.
        /// </summary>
        public IFModule GetModuleFor(uint absOffset, Direction direction)
        {
            this.CheckForDisposed();

            this.Resolve();

            IFChannel fChannel;
            bool isInQualifierRange;
            IFModule fModule;
            if (TryGetModuleAreaAndChannelInternalFor(absOffset, direction, out fChannel, out isInQualifierRange, out fModule))
            {
                return fModule;
            }

            throw new InvalidOperationException("No module on CPU for OverallBitAddress: " + absOffset);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when the block is neither a user-relevant nor a
        /// shadow instance block of any module.
        /// </summary>
        public ICoverModelNavigationCache GetCoverModelNavigationCache(IFDataBlock dataBlock)
        {
            this.CheckForDisposed();

            this.Resolve();

            return GetCoverInformations()[dataBlock];
        }

        /// <summary>
        /// Convert.ToUInt16 throws OverflowException for base addresses below 0 or above 65535, and
        /// nothing is cached in that case. This method does not check disposal or call Resolve.
        /// </summary>
        public long GetAssociatedHwIdentifier(int baseAddress)
        {
            long hwIdentifier;
            if (!m_HwIdentfierBaseAddressMapCache.TryGetValue(baseAddress, out hwIdentifier))
            {
                hwIdentifier = m_HwcnInfo.GetAssociatedHwIdentifier(m_FCpu.ExtractEncapsulatedCoreObject(), Convert.ToUInt16(baseAddress));

                m_HwIdentfierBaseAddressMapCache.Add(baseAddress, hwIdentifier);
            }

            return hwIdentifier;
        }

        /// <summary>
        /// The module is fixed by the first member; every later member must fall in a channel of
        /// that same module, otherwise the method returns false with a null result.
        /// </summary>
        public bool TryGetUdtPeripheryInformationFor(IUdt udt, uint baseAdress, Direction direction, out IUdtPeripheryInformation udtPeripheryInformation)
        {
            if (udt == null)
            {
                throw new ArgumentNullException("udt");
            }

            this.CheckForDisposed();

            this.Resolve();

            udtPeripheryInformation = null;
            var localUdtPeripheryInformation = new UdtPeripheryInformation();

            ModuleArea moduleArea = null;
            ChannelArea channelArea = null;
            foreach (IFDataMember member in udt.TypeInterface.AllElementaryMembers)
            {
                // Member offsets are bit offsets relative to the UDT start, so adding the base
                // address gives the absolute bit address used by all range checks.
                uint relativeOffset = (uint)member.AbsoluteOffset;
                uint overallBitAddress = baseAdress + relativeOffset;

                // The channel area is looked up again only when a member leaves the previous one,
                // so consecutive members in one channel reuse it.
                if (channelArea == null || !channelArea.IsInRange(overallBitAddress, direction))
                {
                    if (moduleArea == null)
                    {
                        if (!TryGetModuleAreaFor(overallBitAddress, direction, out moduleArea))
                        {
                            return false;
                        }

                        localUdtPeripheryInformation.FModule = moduleArea.FModule;
                    }

                    if (!moduleArea.TryGetChannelAreaFor(overallBitAddress, direction, out channelArea))
                    {
                        return false;
                    }
                }

                // Each member is recorded with its absolute bit address, its cover channel and
                // whether it sits in the qualifier range, in member order.
                localUdtPeripheryInformation.UsedFChannels.Add((overallBitAddress, channelArea.CoverChannel, channelArea.IsQualifierArea));
            }

            udtPeripheryInformation = localUdtPeripheryInformation;

            return true;
        }

        /// <summary>
        /// Combines the modules hit by each elementary member with those hit by the padding bytes
        /// after the last member, so gaps at the end of the UDT are checked too; entries may repeat
        /// the same module.
        /// </summary>
        public IEnumerable<Tuple<uint, IFModule>> GetAllModulesForFudt(IUdt udt, uint baseAdress, Direction direction)
        {
            if (udt == null)
            {
                throw new ArgumentNullException("udt");
            }

            this.CheckForDisposed();

            this.Resolve();

            var potentialUsedFModules = new List<Tuple<uint, IFModule>>();
            uint lastOffset = CollectModulesForMember(udt, baseAdress, direction, potentialUsedFModules);
            CollectModulesForPadding(udt, baseAdress, direction, lastOffset, potentialUsedFModules);

            return potentialUsedFModules;
        }

        /// <summary>
        /// Probes one address per byte from the byte after the last member up to the end of the
        /// UDT. For example, with base 800, ByteLength 4 and a last member at 813, the end is 832
        /// and bits 816 and 824 are probed.
        /// </summary>
        private void CollectModulesForPadding(IUdt udt, uint baseAdress, Direction direction, uint overallOffset, List<Tuple<uint, IFModule>> potentialUsedFModules)
        {
            uint paddingOverallOffset = GetNextByteOffset(overallOffset);
            while (paddingOverallOffset < baseAdress + udt.TypeInterface.ByteLength * 8)
            {
                ModuleArea moduleArea;
                if (TryGetModuleAreaFor(paddingOverallOffset, direction, out moduleArea))
                {
                    potentialUsedFModules.Add(new Tuple<uint, IFModule>(paddingOverallOffset, moduleArea.FModule));
                }

                paddingOverallOffset += 8;
            }
        }

        /// <summary>
        /// Returns the absolute address of the last elementary member, or 0 when the UDT has none;
        /// members outside every module are skipped rather than failing.
        /// </summary>
        private uint CollectModulesForMember(IUdt udt, uint baseAdress, Direction direction, List<Tuple<uint, IFModule>> potentialUsedFModules)
        {
            uint overallBitAddress = 0;
            foreach (IFDataMember member in udt.TypeInterface.AllElementaryMembers)
            {
                uint relativeOffset = (uint)member.AbsoluteOffset;
                overallBitAddress = baseAdress + relativeOffset;

                ModuleArea moduleArea;
                if (TryGetModuleAreaFor(overallBitAddress, direction, out moduleArea))
                {
                    potentialUsedFModules.Add(new Tuple<uint, IFModule>(overallBitAddress, moduleArea.FModule));
                }
            }

            return overallBitAddress;
        }

        /// <summary>
        /// Always moves to a strictly later byte boundary: 13 gives 13 + 8 - 5 = 16, and an aligned
        /// 16 gives 24, so a byte that starts exactly at the last member is not probed again.
        /// </summary>
        private uint GetNextByteOffset(uint overallOffset)
        {
            return overallOffset + 8 - (overallOffset % 8);
        }

        /// <summary>
        /// Uses the same module-then-channel walk as TryGetUdtPeripheryInformationFor but throws
        /// InvalidOperationException where that method returns false; Dictionary.Add throws if the
        /// UDT lists the same member twice.
        /// </summary>
        public IDictionary<IFDataMember, ICompileInterfaceMember> GetCodedQualifiersOrValuesForSubChannelsOfUdtMap(uint overallBitAddress, Direction direction, IUdt udt, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (udt == null)
            {
                throw new ArgumentNullException("udt");
            }

            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }

            this.CheckForDisposed();

            this.Resolve();

            IDictionary<IFDataMember, ICompileInterfaceMember> dictionary = new Dictionary<IFDataMember, ICompileInterfaceMember>();
            ModuleArea moduleArea = null;
            ChannelArea channelArea = null;
            foreach (IFDataMember member in udt.TypeInterface.AllElementaryMembers)
            {
                uint memberBitAddress = overallBitAddress + (uint)member.AbsoluteOffset;

                if (channelArea == null || !channelArea.IsInRange(memberBitAddress, direction))
                {
                    if (moduleArea == null && !TryGetModuleAreaFor(memberBitAddress, direction, out moduleArea))
                    {
                        throw new InvalidOperationException("No module on CPU for OverallBitAddress: " + memberBitAddress);
                    }

                    if (!moduleArea.TryGetChannelAreaFor(memberBitAddress, direction, out channelArea))
                    {
                        throw new InvalidOperationException("No channel on CPU for OverallBitAddress: " + memberBitAddress);
                    }
                }

                dictionary.Add(member, channelArea.CoverChannelInstance.GetCodedQualifierOrValueForSubChannel(memberBitAddress, libraryKnowHowPlus, channelArea.IsQualifierArea));
            }

            return dictionary;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Must run before any module area lookup; module and channel address ranges are read from
        /// the hardware model only once here.
        /// </summary>
        private void Resolve()
        {
            if (!m_Resolved)
            {
                foreach (IFModule fModule in m_FCpu.FModules)
                {
                    m_ModuleAreas.Add(ResolveModuleArea(fModule));
                }

                m_Resolved = true;
            }
        }

        /// <summary>
        /// Channel end addresses are inclusive: a channel starting at bit 96 with length 16 covers
        /// 96 to 111. Value areas go to the input or output list by channel kind, while qualifier
        /// areas are always added as Write2MC input areas when the module has qualifiers.
        /// </summary>
        private ModuleArea ResolveModuleArea(IFModule fModule)
        {
            var isFModuleWithQualifiers = fModule.HasQualifiers;

            var inChannels = new List<ChannelArea>();
            var outChannels = new List<ChannelArea>();

            uint inBitStartAdr = fModule.AddressLogic.GetStartAddress(Lang.IdentManager.DOLExternal.Ident.OperandRange.Input).AbsoluteOffset;
            uint inBitEndAdr = fModule.AddressLogic.GetEndAddress(Lang.IdentManager.DOLExternal.Ident.OperandRange.Input).AbsoluteOffset;

            uint outBitStartAdr = fModule.AddressLogic.GetStartAddress(Lang.IdentManager.DOLExternal.Ident.OperandRange.Output).AbsoluteOffset;
            uint outBitEndAdr = fModule.AddressLogic.GetEndAddress(Lang.IdentManager.DOLExternal.Ident.OperandRange.Output).AbsoluteOffset;

            foreach (IFChannel fChannel in fModule.FChannels)
            {
                uint channelBitStartAdr = fChannel.BitStartAddress;
                uint channelBitEndAdr = channelBitStartAdr + fChannel.BitLength - 1;

                // A channel that is neither input nor output gets no value area, though it may
                // still get a qualifier area below.
                if (fChannel.IsInput)
                {
                    inChannels.Add(new ChannelArea(channelBitStartAdr, channelBitEndAdr, fChannel, false, Direction.Write2MC));
                }
                else if (fChannel.IsOutput)
                {
                    outChannels.Add(new ChannelArea(channelBitStartAdr, channelBitEndAdr, fChannel, false, Direction.Read2MC));
                }

                if (isFModuleWithQualifiers)
                {
                    uint qualifierBitStartAddress = fChannel.QualifierBitStartAddress;
                    uint qualifierBitEndAddress = qualifierBitStartAddress + fChannel.QualifierBitLength - 1;
                    inChannels.Add(new ChannelArea(qualifierBitStartAddress, qualifierBitEndAddress, fChannel, true, Direction.Write2MC));
                }
            }

            return new ModuleArea(inBitStartAdr, inBitEndAdr, outBitStartAdr, outBitEndAdr, fModule, inChannels, outChannels);
        }

        /// <summary>
        /// Every out parameter is reset on failure, so callers can rely on null and false whenever
        /// the result is false.
        /// </summary>
        private bool TryGetModuleAreaAndChannelInternalFor(uint absOffset, Direction direction, out IFChannel fChannel, out bool isInQualifierRange, out IFModule fModule)
        {
            ModuleArea moduleArea;
            if (TryGetModuleAreaFor(absOffset, direction, out moduleArea) && moduleArea.TryGetChannelFor(absOffset, direction, out fChannel, out isInQualifierRange))
            {
                fModule = moduleArea.FModule;
                return true;
            }

            isInQualifierRange = false;
            fModule = null;
            fChannel = null;
            return false;
        }

        /// <summary>
        /// Overlapping module ranges make the lookup fail rather than pick one, because exactly one
        /// match is required.
        /// </summary>
        private bool TryGetModuleAreaFor(uint absOffset, Direction direction, out ModuleArea moduleArea)
        {
            IEnumerable<ModuleArea> coincidences = m_ModuleAreas.Where(t => t.IsInRange(absOffset, direction));

            // Count and SingleOrDefault each run the Where filter again over all module areas.
            if (coincidences.Count() == 1)
            {
                var moduleAr = coincidences.SingleOrDefault();
                if (moduleAr != null)
                {
                    moduleArea = moduleAr;
                    return true;
                }
            }

            moduleArea = null;
            return false;
        }

        #endregion

        /// <summary>
        /// Holds one module's inclusive input and output bit ranges and the channel areas that lie
        /// inside them.
        /// </summary>
        private class ModuleArea : IDisposable
        {
            #region Properties

            internal IFModule FModule { get; }
            internal uint BitLength { get; }
            private uint InBitStartAdr { get; }
            private uint InBitEndAdr { get; }
            private uint OutBitStartAdr { get; }
            private uint OutBitEndAdr { get; }

            private IList<ChannelArea> InChannels { get; }
            private IList<ChannelArea> OutChannels { get; }

            #endregion

            #region Construction

            internal ModuleArea(uint inBitStartAdr, uint inBitEndAdr, uint outBitStartAdr, uint outBitEndAdr, IFModule fModule, IList<ChannelArea> inChannels, IList<ChannelArea> outChannels)
            {
                InBitStartAdr = inBitStartAdr;
                InBitEndAdr = inBitEndAdr;
                OutBitStartAdr = outBitStartAdr;
                OutBitEndAdr = outBitEndAdr;
                FModule = fModule;
                InChannels = inChannels;
                OutChannels = outChannels;

                // Derived from the input range only.
                BitLength = InBitEndAdr - InBitStartAdr;
            }

            #endregion

            #region methods

            #region IDisposable

            /// <summary>
            /// Disposes and drops every channel area, so this module area cannot answer channel
            /// queries afterwards.
            /// </summary>
            public void Dispose()
            {
                foreach (ChannelArea channelArea in this.InChannels)
                {
                    channelArea.Dispose();
                }

                this.InChannels.Clear();

                foreach (ChannelArea channelArea in this.OutChannels)
                {
                    channelArea.Dispose();
                }

                this.OutChannels.Clear();
            }

            #endregion

            internal bool TryGetChannelFor(uint absOffset, Direction direction, out IFChannel fChannel, out bool isInQualifierRange)
            {
                ChannelArea channelArea;
                if (TryGetChannelAreaFor(absOffset, direction, out channelArea))
                {
                    isInQualifierRange = channelArea.IsQualifierArea;
                    fChannel = channelArea.FChannel;
                    return true;
                }

                isInQualifierRange = false;
                fChannel = null;
                return false;
            }

            /// <summary>
            /// Write2MC searches the input channel list and any other direction the output list;
            /// the single matching area must also pass the channel's own addressing check.
            /// </summary>
            internal bool TryGetChannelAreaFor(uint absOffset, Direction direction, out ChannelArea channelArea)
            {
                IEnumerable<ChannelArea> coincidences = (direction == Direction.Write2MC ? InChannels : OutChannels).Where(t => t.IsInRange(absOffset, direction));

                if (coincidences.Count() == 1)
                {
                    ChannelArea chAr = coincidences.SingleOrDefault();
                    if (chAr != null && chAr.ValidateByChannelAddressingFor(absOffset, direction))
                    {
                        channelArea = chAr;
                        return true;
                    }
                }

                channelArea = null;
                return false;
            }

            /// <summary>
            /// Both bounds are inclusive; a direction other than Write2MC or Read2MC throws
            /// ArgumentException.
            /// </summary>
            internal bool IsInRange(uint absOffset, Direction direction)
            {
                switch (direction)
                {
                    case Direction.Write2MC:
                        return ((InBitStartAdr <= absOffset) && !(InBitEndAdr < absOffset));
                    case Direction.Read2MC:
                        return ((OutBitStartAdr <= absOffset) && !(OutBitEndAdr < absOffset));
                    default:
                        throw new ArgumentException("Unknown direction");
                }
            }

            #endregion
        }

        /// <summary>
        /// Describes one inclusive bit range of a channel, either its value area or its qualifier
        /// area, for one direction.
        /// </summary>
        private class ChannelArea : IDisposable
        {
            #region Properties

            private uint BitStartAdr { get; }
            private uint BitEndAdr { get; }
            private Direction Direction { get; }

            internal IFChannel FChannel { get; private set; }

            internal bool IsQualifierArea { get; }

            /// <summary>
            /// Resolved from the channel's driver concept on first access and kept; throws after
            /// Dispose.
            /// </summary>
            internal ICoverChannel CoverChannel
            {
                get
                {
                    this.CheckForDisposed();

                    return m_CoverChannel ?? (m_CoverChannel = FChannel.GetDriverConceptChannel());
                }
            }

            /// <summary>
            /// Obtained through CoverChannel on first access and then reused.
            /// </summary>
            internal ICoverChannelInstance CoverChannelInstance
            {
                get
                {
                    this.CheckForDisposed();

                    return m_CoverChannelInstance ?? (m_CoverChannelInstance = CoverChannel.Instance);
                }
            }

            #endregion

            #region IDisposable

            /// <summary>
            /// Drops the channel reference; later range checks and driver lookups throw
            /// ObjectDisposedException.
            /// </summary>
            public void Dispose()
            {
                if (!m_Disposed)
                {
                    m_Disposed = true;
                    this.FChannel = null;
                }
            }

            private void CheckForDisposed()
            {
                if (m_Disposed)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
            }

            #endregion

            #region Construction

            public ChannelArea(uint bitStartAdr, uint bitEndAdr, IFChannel fChannel, bool isQualifierArea, Direction direction)
            {
                BitStartAdr = bitStartAdr;
                BitEndAdr = bitEndAdr;
                FChannel = fChannel;
                IsQualifierArea = isQualifierArea;
                Direction = direction;
            }

            #endregion

            #region methods

            /// <summary>
            /// The direction must match the one fixed at construction, so an input area never
            /// matches a Read2MC query.
            /// </summary>
            internal bool IsInRange(uint absOffset, Direction direction)
            {
                this.CheckForDisposed();

                return (Direction == direction) && ((BitStartAdr <= absOffset) && !(BitEndAdr < absOffset));
            }

            /// <summary>
            /// A qualifier area validates only for Write2MC through the channel's qualifier range;
            /// a value area needs a matching direction and the channel's value range.
            /// </summary>
            internal bool ValidateByChannelAddressingFor(uint absOffset, Direction direction)
            {
                this.CheckForDisposed();

                if (IsQualifierArea)
                {
                    if (direction == Direction.Write2MC)
                    {
                        return FChannel.IsInQualifierRange(absOffset);
                    }
                }
                else
                {
                    return (direction == Direction) && FChannel.IsInValueRange(absOffset);
                }

                return false;
            } 
            #endregion


            private bool m_Disposed;
            private ICoverChannelInstance m_CoverChannelInstance;
            private ICoverChannel m_CoverChannel;
        }

        /// <summary>
        /// Shared by a module's user-relevant and shadow data blocks so either block resolves
        /// channels through the same instance data.
        /// </summary>
        private class CoverModelNavigationCache : ICoverModelNavigationCache
        {
            #region Properties

            public IFModule FModule { get; }
            public ICoverModule CoverModule { get; }
            public IDriverCoverInstance UserRelevantInstance { get; internal set; }
            public IDriverCoverInstance ShadowInstance { get; internal set; }

            #endregion

            #region Construction

            internal CoverModelNavigationCache(IFModule fModule, ICoverModule coverModule)
            {
                FModule = fModule;
                CoverModule = coverModule;
            }

            #endregion

            #region Methods

            /// <summary>
            /// The channel number comes from the member name with "CH_" removed, so "CH_3" gives 3;
            /// uint.Parse throws FormatException for names that leave anything other than digits.
            /// </summary>
            public ICoverChannel GetCoverChannelFor(ICompileInterfaceMember member, IFDataBlock dataBlock)
            {
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                uint channelNumber = uint.Parse(member.Name.Replace("CH_", String.Empty), CultureInfo.InvariantCulture);

                // Built on the first call from the instances set at construction and reused
                // afterwards.
                if (m_CoverChannels == null)
                {
                    m_CoverChannels = new Dictionary<IOfflineBlockBase, IDictionary<uint, ICoverChannel>> { { UserRelevantInstance.Block, UserRelevantInstance.GetCoverChannelsWithChannelNumbers } };

                    if (ShadowInstance != null)
                    {
                        m_CoverChannels.Add(ShadowInstance.Block, ShadowInstance.GetCoverChannelsWithChannelNumbers);
                    }
                }

                // Throws KeyNotFoundException when the block is neither instance block or the
                // channel number is not present.
                return m_CoverChannels[dataBlock][channelNumber];
            }

            #endregion

            /// <summary>
            /// Keyed by instance block, each value mapping channel numbers to cover channels.
            /// </summary>
            private IDictionary<IOfflineBlockBase, IDictionary<uint, ICoverChannel>> m_CoverChannels;
        }
    }
}
