/*
 * Registers cover modules on a coded tree for one runtime group, reached from a cover channel,
 * from a driver instance, or from an instance data block whose extension is a driver instance.
 * Each path ends in RegisterCoverSchemataAndInstancesOnCodedTreeFor, which records the runtime
 * groups already handled for each module and returns early on a repeat. For a new module and group
 * pair it first requests instruction blocks for the schemata and creates evtalinbles for their
 * multi-instances. It then creates callables and evtalinbles for the user-relevant and shadow
 * instances. The record lives in this object, so repeats are only detected across calls on the
 * same instance.
 */
using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal class CoverDriverCodedTreeRegistration : ICoverDriverCodedTreeRegistration
    {
        /// <summary>
        /// Registration runs before the return, and the `as` cast makes the result null when the
        /// channel's cover instance block is not an IFDataBlock.
        /// </summary>
        public Interface.FOM.IFDataBlock GetDataBlockFor(ICoverChannel channel, ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            RegisterCoverSchemataAndInstancesOnCodedTreeFor(
                channel.CoverModule,
                codedTree,
                runtimegroup);

            return channel.CoverInstance.Block as Interface.FOM.IFDataBlock;
        }

        /// <summary>
        /// The instance data block is read before registration; the module comes from the driver's
        /// IDriverCoverInstance concept instance.
        /// </summary>
        public Interface.FOM.IFDataBlock GetDataBlockFor(IDriverInstance driverInstance, ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            if (driverInstance == null)
            {
                throw new ArgumentNullException("driverInstance");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            var result = driverInstance.GetFBlock<IFInstanceDataBlock>();

            RegisterCoverSchemataAndInstancesOnCodedTreeFor(
                driverInstance.GetDriverConceptInstance<IDriverCoverInstance>().Module,
                codedTree,
                runtimegroup);

            return result;
        }

        /// <summary>
        /// If the extension lookup returns null, the delegated call throws ArgumentNullException
        /// for driverInstance; a non-instance data block result comes back as null through the `as`
        /// cast.
        /// </summary>
        public IFInstanceDataBlock RegisterInstanceDataBlockFor(
            IFInstanceDataBlock dataBlock, ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            if (dataBlock == null)
            {
                throw new ArgumentNullException("dataBlock");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            var driverInstance = dataBlock.GetFBlockExtension<IDriverInstance>();

            return GetDataBlockFor(driverInstance, codedTree, runtimegroup) as IFInstanceDataBlock;
        }

        public void RegisterCoverSchemataAndInstancesOnCodedTreeFor(
            ICoverModule coverModule,
            ICodedTree codedTree,
            IFRuntimegroup runtimegroup,
            bool moduleIsUsedInFProgram = true)
        {
            if (coverModule == null)
            {
                throw new ArgumentNullException("coverModule");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            // The map's factory supplies an empty set for a module not seen before.
            var alreadyRegisteredRuntimegroups = m_AlreadyRegisteredModules.Get(coverModule);
            // A module already registered for this runtime group is skipped, which prevents
            // duplicate callables and evtalinbles for it.
            if (alreadyRegisteredRuntimegroups.Contains(runtimegroup))
            {
                return;
            }

            // Schemata are registered before instances, and only the schema step sees
            // moduleIsUsedInFProgram.
            RegisterCoverSchemataOnCodedTreeFor(coverModule, codedTree, moduleIsUsedInFProgram);

            RegisterCoverInstancesOnCodedTreeFor(coverModule, codedTree, runtimegroup);

            // The group is recorded only after both steps finish, so if either throws the pair
            // stays unrecorded and a later call tries again.
            alreadyRegisteredRuntimegroups.Add(runtimegroup);
        }

        private void RegisterCoverSchemataOnCodedTreeFor(
            ICoverModule coverModule,
            ICodedTree codedTree,
            bool moduleIsUsedInFProgram)
        {
            foreach (var coverSchema in coverModule.CoverSchemata)
            {
                // Example: with moduleIsUsedInFProgram true, generation is requested. With false,
                // it is requested only if the tree already holds an instruction block for the
                // schema block with GenerationNeeded true, so an earlier generating request is
                // repeated with true. If the tree has no such block, false is requested.
                var instructionBlockShouldBeGenerated = moduleIsUsedInFProgram;
                if (!moduleIsUsedInFProgram)
                {
                    IInstructionBlock requestedInstructionBlock;
                    instructionBlockShouldBeGenerated = codedTree.TryGetInstructionBlock(coverSchema.Block, out requestedInstructionBlock) && requestedInstructionBlock.GenerationNeeded;
                }

                codedTree.RequestIntructionBlockFor(coverSchema.Block, instructionBlockShouldBeGenerated);

                foreach (var innerSchema in coverSchema.InnerSchemata)
                {
                    // Inner schema blocks are always requested without generation, whatever the
                    // module flag says.
                    codedTree.RequestIntructionBlockFor(innerSchema.Block, false);
                }

                // Multi-instances are visited in the order AllMultiInstancesInOrderOfCallsNeeded
                // yields them, each as an ICallable evtalinble.
                coverSchema.AllMultiInstancesInOrderOfCallsNeeded.ForEach(
                    t =>
                    {
                        codedTree.GetOrCreateEvtalinble<ICallable>(t);
                    });
            }
        }

        private void RegisterCoverInstancesOnCodedTreeFor(
            ICoverModule coverModule,
            ICodedTree codedTree,
            IFRuntimegroup runtimegroup)
        {
            // The user-relevant and shadow instances are checked independently, so a module may
            // register both, one, or neither.
            if (coverModule.HasUserRelevantInstance)
            {
                RegisterEvtalinblesOfInstance(codedTree, runtimegroup, coverModule.UserRelevantInstance);
            }

            IDriverCoverInstance shadowInstance;
            if (coverModule.TryGetShadowInstance(out shadowInstance))
            {
                RegisterEvtalinblesOfInstance(codedTree, runtimegroup, shadowInstance);
            }
        }

        private void RegisterEvtalinblesOfInstance(ICodedTree codedTree,
            IFRuntimegroup runtimegroup,
            IDriverCoverInstance coverInstance)
        {
            // Only the instance block gets a runtime-group-bound callable; channel and driver
            // evtalinbles are created without a group.
            codedTree.GetOrCreateCallable(runtimegroup, coverInstance.Block);

            coverInstance.ChannelInstances.ForEach(
                t =>
                {
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(t);
                });

            // Driver instances of the cover instance get the same group-free block evtalinbles as
            // its channel instances.
            coverInstance.GetAllDriverInstances().ForEach(
                t =>
                {
                    codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(t);
                });
        }

        /// <summary>
        /// Keyed by cover module, with one set of handled runtime groups per module; nothing shown
        /// removes entries, so they last as long as this object.
        /// </summary>
        private readonly LazyValueMap<ICoverModule, HashSet<IFRuntimegroup>> m_AlreadyRegisteredModules
            = new LazyValueMap<ICoverModule, HashSet<IFRuntimegroup>>(
                module => new HashSet<IFRuntimegroup>());
    }
}
