/*
 * Intermediate base for code-block builders. It narrows the supported types to CodeBlockData that
 * are not OnlineCodeBlockData. It also seals the safety-check and creation hooks of
 * FBlockBuilderBase so that they forward to CanHandleSafetyCodeBlock and CreateCodeBlockObject.
 * Subclasses get the interface common factory, the block name lookup storage and a compiler block
 * version converter through protected properties.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    abstract class FCodeBlockBuilder : FBlockBuilderBase
    {
        #region ctor
        protected FCodeBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IInterfaceCommonFactory interfaceCommonFactory, IBlocknameLookupStorage blocknameLookupStorage, IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade)
        {
			InterfaceCommonFactory = interfaceCommonFactory;
			BlocknameLookupStorage = blocknameLookupStorage;
        }
        #endregion

        #region properties
        /// <summary>
        /// Each get returns a new CompilerBlockVersionConverter, so no converter instance is shared
        /// between callers.
        /// </summary>
        protected IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> CompilerStorageConverter
        {
            get
            {
                return new CompilerBlockVersionConverter();
            }
        }

        protected IInterfaceCommonFactory InterfaceCommonFactory { get; }
        protected IBlocknameLookupStorage BlocknameLookupStorage { get; }

        /// <summary>
        /// Sealed, so subclasses only implement CanHandleSafetyCodeBlock, which FBlockBuilderBase
        /// calls after the type and safety-subtype checks have passed.
        /// </summary>
        protected sealed override bool CanHandleSafetyBlock(ICoreObject coreObject)
        {
            return CanHandleSafetyCodeBlock(coreObject);
        }

        protected override bool IsTypeSupported(ICoreObject coreObject)
        {
            // Online code blocks also match CodeBlockData, so they are excluded explicitly; this
            // method is not sealed, so subclasses may narrow the check further.
            return coreObject.IsTypeOf(typeof(CodeBlockData)) && !(coreObject.IsTypeOf(typeof(OnlineCodeBlockData)));
        }

        /// <summary>
        /// Sealed so that the block data built by the base reaches subclasses only through
        /// CreateCodeBlockObject.
        /// </summary>
        protected sealed override Interface.FOM.IFObject CreateBlockObject(BlockData blockData, ICoreObject coreObject)
        {
            return CreateCodeBlockObject(blockData, coreObject);
        }

        #endregion

        #region abstract
        protected abstract bool CanHandleSafetyCodeBlock(ICoreObject coreObject);
        protected abstract Interface.FOM.IFObject CreateCodeBlockObject(BlockData blockData, ICoreObject coreObject);
        #endregion	
    }
}
