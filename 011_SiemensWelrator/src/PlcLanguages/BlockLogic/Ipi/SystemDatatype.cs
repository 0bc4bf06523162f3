/*
 * Accessor for system data types that adds timestamp and type object attribute sets and reports
 * fixed answers: the SystemDatatype class, the SI7 type string, not optimized, System category,
 * and a compile check that always passes. The block number still comes from the general source
 * data. Type and version ids come from WellKnownBlock.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal sealed class SystemDatatype : WellKnownBlock
    {
        private SystemDatatype(Initializer initializer)
            : base(initializer)
        { }

        public static SystemDatatype CreateSystemDatatype(Initializer initializer)
        {
            initializer.AttributeSetTypes.Add(typeof(ITimestampData));
            initializer.AttributeSetTypes.Add(typeof(ICoreTypeObjectAttributes));
            return new SystemDatatype(initializer);
        }

        public override BlockClass BlockClass
        {
            get { return BlockClass.SystemDatatype; }
        }

        public override string BlockTypeString
        {
            get
            {
                return IpiBlockType.SI7.AsString();
            }
        }

        public override bool IsOptimizedBlock
        {
            get { return false; }
        }

        /// <summary>
        /// System even for a user-library instance, overriding the Custom result of WellKnownBlock.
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
        /// Skips the change state check, so up-to-date status rests on exportability alone.
        /// </summary>
        protected override bool CheckCompileState()
        {
            return true;
        }
    }
}
