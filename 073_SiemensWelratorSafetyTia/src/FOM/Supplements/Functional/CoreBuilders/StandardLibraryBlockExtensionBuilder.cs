using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the FBlockExtensionCore based on the FunctionalCoreCreationData.
    /// </summary>
    internal class StandardLibraryBlockExtensionBuilder : BlockExtensionBuilderBase
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="builderData">Access to FOM data which is needed to acquire additional information about the block</param>
        public StandardLibraryBlockExtensionBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        #region IBlockExtensionBuilder impl.
        /// <summary>
        /// The interfaces the created block extension object can implement.
        /// </summary>
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            // Both library and plain extension interfaces are listed, so the object can be reached
            // through either one. Unlike the failsafe builders, no failsafe extension interface is
            // listed here.
            get { return new[] { typeof(IBlockExtension), typeof(ILibraryBlock) }; }
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // The block handed to the factory is the one from the creation data. The
            // additional-info factory inherited from the base builder goes with it.
            return (IFSupplementObject)FomFunctionalObjectsBlFactory.CreateLibraryBlock(buildInfo.Block,
                AdditionalsFactory);
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException("buildInfo");
            }

            // Non-failsafe blocks only. The wrapped block is unwrapped to IBlock before its kind
            // is read, and only the library element kind qualifies. This assumes buildInfo.Block
            // is never null.
            return !buildInfo.IsFBlock && buildInfo.Block.ExtractEncapsulatedBlock<IBlock>().Kind == BlockKind.PlcLibElement;
        }
        #endregion

        /// <summary>
        /// The internal library interface is added on top of the base interfaces.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new[] { typeof(ILibraryBlockInternal) };
            }
        }
    }
}
