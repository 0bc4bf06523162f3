/*
 * Accessor for function block templates that reports fixed answers instead of reading source data:
 * the function block class with the typical flag set, the FB type string, optimized, System
 * category, and a compile check that always passes. Only the block number is read from the general
 * source data. Type and version ids come from WellKnownBlock.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal sealed class FunctionBlockTemplate : WellKnownBlock
    {
        private FunctionBlockTemplate(Initializer initializer)
            : base(initializer)
        { }

        public static FunctionBlockTemplate CreateFunctionBlockTemplate(Initializer initializer)
        {
            initializer.AttributeSetTypes.Add(typeof(ITimestampData));
            initializer.AttributeSetTypes.Add(typeof(ICoreTypeObjectAttributes));
            initializer.AttributeSetTypes.Add(typeof(IObjectOriginInfoData));

            return new FunctionBlockTemplate(initializer);
        }

        public override BlockClass BlockClass
        {
            // Combines two flag bits, so a comparison with FunctionBlock alone does not match
            // without masking.
            get { return BlockClass.FunctionBlock | BlockClass.TypicalFlagMask; }
        }

        public override string BlockTypeString
        {
            get
            {
                return IpiBlockType.FB.AsString();
            }
        }

        public override bool IsOptimizedBlock
        {
            get { return true; }
        }

        /// <summary>
        /// Overrides WellKnownBlock, so a template is System even as a user-library instance, while
        /// GetTypeId and GetVersionId still return its library guids.
        /// </summary>
        public override TypeCategoryEnum GetTypeCategory()
        {
            return TypeCategoryEnum.System;
        }

        public override int GetNumber()
        {
            return As<IGeneralBlockSourceData>().Number;
        }

        /// <summary>
        /// GetIsUpToDate then depends only on whether the interface can be exported.
        /// </summary>
        protected override bool CheckCompileState()
        {
            // You always may save a type.
            return true;
        }
    }
}
