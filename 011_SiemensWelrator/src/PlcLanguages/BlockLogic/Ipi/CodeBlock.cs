/*
 * Accessor for code blocks, classed as FB or otherwise reported as FC, that adds timestamp, type
 * object and origin attribute sets at creation. Block class, number and language are read from the
 * general source data, and the optimized flag from the block's language object. The category check
 * tests user-library membership first, then system block classes, then derivation from another
 * block, and defaults to Standard. Extension modules bypass the compile state check.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal sealed class CodeBlock : WellKnownBlock
    {
        private CodeBlock(Initializer initializer)
            : base(initializer)
        { }

        /// <summary>
        /// Called by Block.Factory; the added types join the base list before the constructor loads
        /// them.
        /// </summary>
        public static CodeBlock CreateCodeBlock(Initializer initializer)
        {
            initializer.AttributeSetTypes.Add(typeof(ITimestampData));
            initializer.AttributeSetTypes.Add(typeof(ICoreTypeObjectAttributes));
            initializer.AttributeSetTypes.Add(typeof(IObjectOriginInfoData));

            return new CodeBlock(initializer);
        }

        public override BlockClass BlockClass
        {
            // Derived from the stored block type on every read, not cached.
            get { return As<IGeneralBlockSourceData>().BlockType.ToBlockClass(); }
        }

        public override string BlockTypeString
        {
            get
            {
                // A function block maps to FB; every other block class is reported as FC.
                if (BlockClass == BlockClass.FB)
                    return IpiBlockType.FB.AsString();
                else
                    return IpiBlockType.FC.AsString();
            }
        }

        public override bool IsOptimizedBlock
        {
            get
            {
                IBlock block = (IBlock)IecplUtilities.GetIECPLObject(CoreObject);
                return block.GetBlockAttribute(BlockAttribute.Optimized);
            }
        }

        /// <summary>
        /// True for the Graph language and also for the numeric language value 6, matched by cast.
        /// </summary>
        public bool IsGraphBlock()
        {
            ProgrammingLanguage progLang = As<IGeneralBlockSourceData>().BlockLanguage;
            return progLang == ProgrammingLanguage.Graph ||
                progLang == (ProgrammingLanguage)6 /*C59_BlockLanguage.Graph6*/;
        }

        /// <summary>
        /// Order matters: a user-library instance is Custom even when its block class would count
        /// as System.
        /// </summary>
        public override TypeCategoryEnum GetTypeCategory()
        {
            // This is none of the predefined types. Means a custom user type.
            if (IsUserLibType)
                return TypeCategoryEnum.Custom;

            // Types from the System types library.
            switch (BlockClass)
            {
                case BlockClass.SACFC:
                case BlockClass.ErrorModule:
                case BlockClass.SystemFunctionBlock:
                case BlockClass.ExtensionModule:
                    return TypeCategoryEnum.System;
            }

            // All blocks which are derived from another block (No-Master-Copy-on-Save-Feature).
            if (GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom) != null)
                return TypeCategoryEnum.System;

            // All other FBs and FCs are standard blocks types from FolderGroup "Programblocks".
            return TypeCategoryEnum.Standard;
        }

        public override int GetNumber()
        {
            return As<IGeneralBlockSourceData>().Number;
        }

        /// <summary>
        /// Extension modules count as compiled whatever their change state; all other classes use
        /// the Compiled check in Block.
        /// </summary>
        protected override bool CheckCompileState()
        {
            if (BlockClass == BlockClass.ExtensionModule)
                return true;

            return base.CheckCompileState();
        }
    }
}
