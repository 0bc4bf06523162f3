/*
 * Builds wrappers for data, code and OOP blocks that do not carry a safety subtype. It also
 * supplies protected type tests and block data creation that subclasses reuse. A code block
 * becomes a StandardCodeBlock, and any other accepted block (data, method or class) becomes a
 * StandardBlock. Each created object receives a BlockData built from the two factories and the
 * stored facade.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// StandardBlockBuilder - for "standard" blocks, which are not safety-related
    /// </summary>
    class StandardBlockBuilder : FailsafeCoreObjectBuilder
    {
        private IIecplInfoPublicFacade m_IecplFacade;

        public StandardBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Not null-checked here, so a null facade reaches every BlockData this builder
            // creates.
            m_IecplFacade = iecplFacade;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // For example, a data block with a safety subtype is rejected, while a class block
            // without one is accepted.
            return (IsDataBlock(coreObject) || IsCodeBlock(coreObject) || IsOopBlock(coreObject)) && !IsSafetySubType(coreObject);
        }

        protected bool IsSafetySubType(ICoreObject coreObject)
        {
            return CommonUtilities.IsSafetySubtype(coreObject);
        }

        protected bool IsCodeBlock(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(CodeBlockData));
        }

        protected bool IsDataBlock(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(DataBlockData));
        }

        protected bool IsOopBlock(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(MethodData)) || coreObject.IsTypeOf(typeof(ClassData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Only code blocks get the code-specific wrapper; data blocks and OOP blocks fall
            // through to StandardBlock.
            if(IsCodeBlock(coreObject))
            {
                return new StandardCodeBlock(coreObject, CreateBlockData());
            }

            return new StandardBlock(coreObject, CreateBlockData());
        }

        protected BlockData CreateBlockData()
        {
            // Called once for each created object, always with the facade stored at construction.
            return BlockData.CreateBlockData(FailsafeObjectFactory, FomTechnicalCoreObjectsBlFactory, m_IecplFacade);
        }
    }
}
