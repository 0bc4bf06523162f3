/*
 * Finds the function block behind a data-block ident, so that CompilerSelectorIdentBase can cache
 * that block's extension per ident and derive the compiler selector from it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// This class is responsible for processing the IDBBlock ident.
    /// </summary>
    internal class CompilerSelectorDBBlockIdent : CompilerSelectorIdentBase<IDBBlock>
    {
        public CompilerSelectorDBBlockIdent(IFailsafeObjectFactory failsafeObjectFactory, ILibraryKnowHowPlus libraryKnowHowPlus)
            : base(failsafeObjectFactory, libraryKnowHowPlus)
        {
        }

        /// <summary>
        /// Throws on a null ident. Returns false for a missing, deleted or TRef block, for a block
        /// the factory cannot create as an IFInstanceDataBlock, and for an instance data block
        /// without a function block.
        /// </summary>
        protected override bool TryGetCodeBlockCoreObjectOf(IDBBlock ident, out IFCodeBlock codeBlock)
        {
            if (ident is null)
                throw new ArgumentNullException(nameof(ident));

            // An out parameter must be assigned before any return, so every false result leaves
            // codeBlock null.
            codeBlock = null;

            var blockCoreObject = ident.GetBlock();
            if (blockCoreObject is null || blockCoreObject.IsDeleted || blockCoreObject.IsTRef)
                return false;

            if (!FailsafeObjectFactory.TryCreate<IFInstanceDataBlock>(blockCoreObject, out var instanceDataBlock))
                return false;

            if (!instanceDataBlock.HasFunctionBlock)
                return false;

            codeBlock = instanceDataBlock.FunctionBlock;
            return true;
        }
    }
}
