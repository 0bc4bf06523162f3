/*
 * Recognises safety data blocks of the array kind and wraps each one as an FArrayDataBlock. It
 * narrows the data block handling inherited from FDataBlockBuilder: the shared safety data block
 * test runs first, and only then is the IECPL facade asked whether the block's data block type is
 * ArrayDB.
 */
using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// Handles only safety data blocks of the array kind (ArrayDB, as the block factory makes an array DB) and wraps them as FArrayDataBlock.
    /// </summary>
    internal class FArrayDataBlockBuilder : FDataBlockBuilder
    {
        #region Construction

        public FArrayDataBlockBuilder([NotNull] IFailsafeObjectFactory failsafeObjectFactory,
            [NotNull] IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            [NotNull] IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade)
        {
        }

        #endregion

        #region FDataBlockBuilder Member

        protected override bool CanHandleSafetyDataBlock([NotNull] ICoreObject coreObject)
        {
            // The check short-circuits, so an object that fails the shared safety data block test
            // is rejected before the facade is asked about its data block type.
            if (!IsSafetyDataBlock(coreObject))
            {
                return false;
            }

            return IsArrayDb(coreObject);
        }

        private bool IsArrayDb([NotNull] ICoreObject coreObject)
        {
            return DbIsTypeOf(IecplFacade, coreObject, DatablockType.ArrayDB);
        }

        [NotNull]
        protected override IFObject CreateDataBlockObject([NotNull] BlockData blockData, [NotNull] ICoreObject coreObject)
        {
            // The block data handed in through the base class's creation hook goes to the wrapper
            // together with the core object.
            return new FArrayDataBlock(coreObject, blockData);
        }

        #endregion
    }
}
