/*
 * Writes 64-bit start values for compile signatures. Each code block in the element tree that
 * needs one gets its calculated signature stored both in its signature supplement and in the
 * shared compiler storage. By default a block needs one unless it is an organisation block or a
 * locked know-how protected plain code block. Subclasses can override both the selection and which
 * signature is taken. The system signature store and the reset do nothing for this writer.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class CompileSignatureStartValueWriter : IFSignatureWriter
    {
        private readonly IFunctionalSignatureCompilerStorage m_FsStorage;

        public CompileSignatureStartValueWriter(IFunctionalSignatureCompilerStorage fsStorage)
        {
            m_FsStorage = fsStorage;
        }

        public virtual void StoreCalculatedFunctionalSignatures(IFProgram fProgram, IFProgramFETree fProgramFeTree)
        {
            foreach (var runtimegroupFE in fProgramFeTree)
            {
                foreach (var fobFE in runtimegroupFE)
                {
                    foreach (var blockFE in fobFE)
                    {
                        StoreBlockFSignatureForCompileSignature(blockFE);
                    }
                }
            }
        }

        public void StoreCalculatedSystemSignature(IFProgram fProgram, IFProgramFETree fProgramFeTree)
        {
        }

        public void ResetStoredSignatures(IFProgram fProgram) 
        {
            //Reset is explicitly not needed. 
        }

        protected virtual void StoreBlockFSignatureForCompileSignature(IBlockFunctionalElement blockFe)
        {
            // The pattern match drops any block that is not a code block before NeedsSignature is
            // asked.
            if (blockFe.FBlock is IFCodeBlock codeBlock && NeedsSignature(codeBlock))
            {
                StoreSignature(blockFe.BlockSignature, codeBlock);
            }
        }

        protected virtual bool NeedsSignature(IFCodeBlock fBlock)
        {
            return !PlainBlockIsUserKnowHowProtected(fBlock) && !IsFob(fBlock);
        }

        private bool PlainBlockIsUserKnowHowProtected(IFCodeBlock codeBlock)
        {
            return codeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
        }

        protected bool IsFob(IFCodeBlock codeBlock)
        {
            return codeBlock is IFOrganisationBlock;
        }

        protected void StoreSignature(IFSignatureValue signatureValue, IFCodeBlock codeBlock)
        {
            // The full 64-bit value is read here, whereas BaseFSignatureWriter stores only a
            // 32-bit value into FunctionalSignature.
            ulong sig64BitValue = signatureValue.GetValue<ulong>();

            codeBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature64.Value = sig64BitValue;
            // The compiler storage keeps the first value set for a block, so a repeated call
            // updates the supplement but not the storage.
            m_FsStorage.SetValueFor(codeBlock, sig64BitValue);
        }
    }
}
