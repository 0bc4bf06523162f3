/*
 * Builds UdtDataBlock wrappers for data blocks that have no safety subtype and whose data block
 * type is DbOfFUdt. It reuses the standard block builder's tests and block data creation, and adds
 * a UDT resolver to each wrapper.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// UdtDataBlockBuilder.
    /// </summary>
    class UdtDataBlockBuilder : StandardBlockBuilder
    {
        public IIecplInfoPublicFacade IecplFacade { get;}

        public UdtDataBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade)
        {
            // This check runs after the base constructor has already stored the facade. The copy
            // is kept here because the base field is private.
            if (iecplFacade == null)
            {
                throw new ArgumentNullException(nameof(iecplFacade));
            }
            IecplFacade = iecplFacade;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The type and subtype tests come first, so the facade lookup runs only for data
            // blocks without a safety subtype.
            if (IsDataBlock(coreObject) && !IsSafetySubType(coreObject) && IsDBofFUdt(coreObject))
            {
                return true;
            }
            return false;
        }

        private bool IsDBofFUdt(ICoreObject coreObject)
        {
            return DbIsTypeOf(IecplFacade, coreObject, DatablockType.DbOfFUdt);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            var blockData = CreateBlockData();
            // One BlockData serves both as the block's data and as the source of the factory that
            // creates the resolver.
            return new UdtDataBlock(coreObject, blockData, blockData.FomTechnicalCoreObjectsBlFactory.CreateDataBlockUdtResolver());
        }
    }
}
