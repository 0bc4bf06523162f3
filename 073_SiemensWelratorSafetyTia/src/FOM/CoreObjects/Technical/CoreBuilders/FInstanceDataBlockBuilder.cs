/*
 * Narrows the data block builder to safety data blocks whose data block type is IdBofFb. Each
 * accepted block is wrapped in an FInstanceDataBlock that also receives the program
 * cross-reference this builder holds.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
        internal class FInstanceDataBlockBuilder: FDataBlockBuilder
        {
            public FInstanceDataBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IIdentManagerProgramXRef identManagerProgramXRef, IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade)
        {
            // Only the cross-reference is checked here. The other three arguments go to the base
            // constructor without a check in this class.
            if (identManagerProgramXRef == null)
            {
                throw new ArgumentNullException("identManagerProgramXRef");
            }
            m_IdentManagerProgramXRef = identManagerProgramXRef;
        }

        protected override bool CanHandleSafetyDataBlock(ICoreObject coreObject)
        {
            // The safety test runs first, so the type lookup through the facade is skipped for
            // blocks that are not safety blocks.
            if (!IsSafetyDataBlock(coreObject))
            {
                return false;
            }

            return IsIdBofFb(coreObject);
        }

        private bool IsIdBofFb(ICoreObject coreObject)
        {
            return DbIsTypeOf(IecplFacade, coreObject, DatablockType.IdBofFb);
        }

        protected override IFObject CreateDataBlockObject(BlockData blockData, ICoreObject coreObject)
        {
            // The block data comes from the caller, and the same cross-reference instance goes to
            // every block this builder creates.
            return new FInstanceDataBlock(coreObject, blockData, m_IdentManagerProgramXRef);
        }

        private readonly IIdentManagerProgramXRef m_IdentManagerProgramXRef;
    }
}
