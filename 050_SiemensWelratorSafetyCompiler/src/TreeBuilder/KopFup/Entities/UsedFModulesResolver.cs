/*
 * Works out which failsafe modules, and where possible which channels, a tree node's failsafe
 * identifier touches. A cover cache maps byte offsets and directions to modules. Simple accesses
 * are resolved at channel level first and otherwise at module level. UDT accesses use cached
 * periphery information, or else every module found for the UDT. Global data block accesses add
 * the module of the block's driver cover. A node without a failsafe identifier yields an empty
 * FModules.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class UsedFModulesResolver : IUsedFModulesResolver
    {
        /// <summary>
        /// Every lookup goes through this cache. The resolver keeps no other state between calls.
        /// </summary>
        private readonly ICoverCache m_CoverCache;

        public UsedFModulesResolver(ICoverCache coverCache)
        {
            m_CoverCache = coverCache;
        }

        public IFModules ResolveFModules(IFNode fNode)
        {
            var usedFModules = new FModules();

            var identWrapper = fNode.HasIdent ? fNode.Ident : null;

            if (identWrapper != null && identWrapper.IsFailSafe)
            {
                // This is not an else-if. An identifier whose kinds include both SimpleAccess and
                // GlobalDB adds modules from both paths into the same FModules.
                if (identWrapper.IsAnyKindContaining(IdentKind.SimpleAccess))
                {
                    AddSimpleAccess(identWrapper, usedFModules);
                }
                if (identWrapper.IsAnyKindContaining(IdentKind.GlobalDB))
                {
                    AddGlobalAccess(identWrapper, usedFModules);
                }
            }

            return usedFModules;
        }

        private void AddSimpleAccess(IIdentWrapper identWrapper, IFModules usedFModules)
        {
            // UDT-typed accesses return after their own path and never also go through
            // AddOneSimpleAccess.
            if (identWrapper.HasUdt)
            {
                AddUdtSimpleAccess(identWrapper, usedFModules);
                return;
            }
            AddOneSimpleAccess((ISimpleAccessWrapper)identWrapper, usedFModules);
        }

        private void AddUdtSimpleAccess(IIdentWrapper identWrapper, IFModules usedFModules)
        {
            // Only the Ipi range maps to Input; every other range is treated as Output. For
            // example, an Ipi access at AbsOffset 12 queries the cache with offset 12 and
            // Direction.Input.
            var direction = (((ISimpleAccessWrapper)identWrapper).Range == Lang.IdentManager.DOLExternal.Ident.OperandRange.Ipi) ? Direction.Input : Direction.Output;
            uint byteOffset = ((ISimpleAccessWrapper)identWrapper).AbsOffset;
            var fUdt = identWrapper.Udt;
            IUdtPeripheryInformation cachedInformation;
            // Cached periphery information gives exact channels. The tuple items fill the same Add
            // argument slots as in AddOneSimpleAccess: Item2 the channel, Item1 the offset, Item3
            // the cover-to-end flag. All of them are added with the cached module.
            if (m_CoverCache.TryGetUdtPeripheryInformationFor(fUdt, byteOffset, direction, out cachedInformation))
            {
                foreach (var usedFChannel in cachedInformation.UsedFChannels)
                {
                    usedFModules.Add(usedFChannel.Item2, usedFChannel.Item1, direction, cachedInformation.FModule, usedFChannel.Item3);
                }
            }
            else
            {
                // Without cached information, the access is recorded only at module level: just
                // the second item of each returned tuple is added.
                var modules = m_CoverCache.GetAllModulesForFudt(fUdt, byteOffset, direction);
                foreach (var module in modules)
                {
                    usedFModules.Add(module.Item2);
                }
            }
        }

        private void AddOneSimpleAccess(ISimpleAccessWrapper simpleAccessWrapper, IFModules usedFModules)
        {
            var direction = (simpleAccessWrapper.Range == Lang.IdentManager.DOLExternal.Ident.OperandRange.Ipi) ? Direction.Input : Direction.Output;
            uint byteOffset = simpleAccessWrapper.AbsOffset;
            IFChannel fChannel;
            IFModule fModule;
            bool mustCoverToEnd;
            // A channel-level match wins and returns at once. Only when it fails is a module-level
            // lookup tried, and if that also fails nothing is added.
            if (m_CoverCache.TryGetModuleAreaAndChannelFor(byteOffset, direction, out fChannel, out mustCoverToEnd, out fModule))
            {
                usedFModules.Add(fChannel.GetDriverConceptChannel(), byteOffset, direction, fModule, mustCoverToEnd);
                return;
            }

            if (m_CoverCache.TryGetModuleFor(byteOffset, direction, out fModule))
            {
                usedFModules.Add(fModule);
            }
        }

        private void AddGlobalAccess(IIdentWrapper identWrapper, IFModules usedFModules)
        {
            // Only data blocks whose extension is a driver instance count. The cover concept's
            // module is added only when HasModule is true.
            var driver = ((IFBlock)identWrapper.DataBlockBase).FBlockExtension as IDriverInstance;
            if (driver != null)
            {
                var driverCover = driver.GetDriverConceptInstance<IDriverCoverInstance>();
                if (driverCover.HasModule)
                {
                    usedFModules.Add(driverCover.Module.Module);
                }
            }
        }
    }
}
