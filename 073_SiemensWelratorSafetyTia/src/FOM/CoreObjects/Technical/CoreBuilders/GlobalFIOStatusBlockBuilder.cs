/*
 * Builds GlobalFIOStatusBlock objects for code blocks whose subtype equals one fixed status-block
 * postfix. It reuses the standard block builder's type checks and block data creation.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class GlobalFIOStatusBlockBuilder : StandardBlockBuilder
    {
        public PlcLanguages.BlockLogic.IIecplInfoPublicFacade IecplFacade { get;}

        public GlobalFIOStatusBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, PlcLanguages.BlockLogic.IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade)
        {
            // This check runs after the base constructor, which stores the facade without checking
            // it. The builder keeps its own copy because the base field is private.
            if (iecplFacade == null)
            {
                throw new ArgumentNullException(nameof(iecplFacade));
            }
            IecplFacade = iecplFacade;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Unlike the base test, this one has no safety-subtype exclusion; the exact subtype
            // match alone decides.
            if (IsCodeBlock(coreObject) && IsGlobalIOStatusBlock(coreObject))
            {
                return true;
            }
            return false;
        }

        private bool IsGlobalIOStatusBlock(ICoreObject coreObject)
        {
            // Plain string equality, so the subtype must match the constant exactly, including
            // case.
            return coreObject.GetCoreAttributes(true).Subtype == F_Strings.BlockTypePostfix.GlobalFailsafeIoStatusComplete;
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            var blockData = CreateBlockData();
            return new GlobalFIOStatusBlock(coreObject, blockData);
        }
    }
}
