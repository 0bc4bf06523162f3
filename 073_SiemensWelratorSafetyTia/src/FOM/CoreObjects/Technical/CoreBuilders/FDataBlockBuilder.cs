/*
 * Forms the data block layer between FBlockBuilderBase and the concrete safety data block
 * builders. It limits supported objects to data block data that is not online, and it offers
 * subclasses a common safety data block test. It passes the base's recognition and creation hooks
 * on to the abstract CanHandleSafetyDataBlock and CreateDataBlockObject, so a subclass only has to
 * state which data blocks it accepts and which wrapper it builds.
 */
using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal abstract class FDataBlockBuilder : FBlockBuilderBase
    {
        #region Construction

        protected FDataBlockBuilder([NotNull] IFailsafeObjectFactory failsafeObjectFactory,
            [NotNull] IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            [NotNull] IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade)
        {
        }

        #endregion

        #region FBlockBuilderBase Member

        protected override bool CanHandleSafetyBlock([NotNull] ICoreObject coreObject)
        {
            return CanHandleSafetyDataBlock(coreObject);
        }

        /// <summary>
        /// The array builder implements this by combining IsSafetyDataBlock with its own data block
        /// type check.
        /// </summary>
        protected abstract bool CanHandleSafetyDataBlock([NotNull] ICoreObject coreObject);

        protected override bool IsTypeSupported([NotNull] ICoreObject coreObject)
        {
            // Both conditions must hold. An object that matches OnlineDataBlockData is refused
            // even if it also matches DataBlockData, so online data block objects are never
            // supported.
            return coreObject.IsTypeOf(typeof(DataBlockData))
                   && !coreObject.IsTypeOf(typeof(OnlineDataBlockData));
        }

        protected bool IsSafetyDataBlock([NotNull] ICoreObject coreObject)
        {
            // Shared precondition for subclasses: the object must carry the safety subtype and be
            // of the data block class (InstanceDataBlock, as every data block reports it). If either fails, the result is false.
            return CommonUtilities.IsSafetySubtype(coreObject)
                   && GetBlockType(coreObject) == BlockClass.InstanceDataBlock;
        }

        [NotNull]
        protected override IFObject CreateBlockObject([NotNull] BlockData blockData, [NotNull] ICoreObject coreObject)
        {
            return CreateDataBlockObject(blockData, coreObject);
        }

        [NotNull]
        protected abstract IFObject CreateDataBlockObject([NotNull] BlockData blockData, [NotNull] ICoreObject coreObject);

        #endregion
    }
}
