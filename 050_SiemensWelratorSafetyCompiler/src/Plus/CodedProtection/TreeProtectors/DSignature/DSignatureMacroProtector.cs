/*
 * Runs D-signature protection over a single block. Assignable data blocks are skipped; for any
 * other block it inserts the block's D-signature init, gets a call protection for the block from
 * the factory, and then visits the tree. During the visit, every macro gets temp D-signature
 * values created, and every call instruction is handed to AddCall before the base visit continues.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature 
{
    internal class DSignatureMacroProtector : TreeProtectorRecursiveVisitorBase<IDSignatureCallProtection> 
    {
        #region Private properties

        private readonly ITreeProtectorFactory m_TreeProtectorFactory;
        private readonly IValueCreator m_TempDSigValueCreator;
        private readonly IDSignatureBlockInit m_DSignatureBlockInit;
        #endregion Private properties

        #region C'tor

        public DSignatureMacroProtector(ITreeProtectorFactory treeProtectorFactory, IValueCreator tempDSigValueCreator, IDSignatureBlockInit dSignatureBlockInit)
        {
            if (treeProtectorFactory == null) throw new ArgumentNullException("treeProtectorFactory");

            m_TreeProtectorFactory = treeProtectorFactory;
            m_TempDSigValueCreator = tempDSigValueCreator;
            m_DSignatureBlockInit = dSignatureBlockInit;
        }

        #endregion C'tor

        /// <summary>
        /// Checks if _instructionBlock_ contains illegal calls and inserts DSigCorr instructions where needed.
        /// </summary>
        /// <param name="instructionBlock">Block to examine.</param>
        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock) 
        {
            if (instructionBlock == null) 
                throw new ArgumentNullException("instructionBlock");

            //Avoid D signature protection for AssignableDbs (other protectors work fine for SbDbs so it's just the d-sig)
            if ((instructionBlock.Block as IFBlock)?.FBlockExtension?.BlockName == FBlockExtensions.BlockName.AssignableDataBlock)
            {
                // Neither the init nor any DSigCorr macro is added to an assignable data block;
                // DSignatureCallProtection separately skips calls into one.
                return;
            }

            //Init the block (sets a 0 as block start)
            m_DSignatureBlockInit.InsertInit(instructionBlock);

            // The protection is created after the init is inserted and before the visit, so every
            // AddCall in this visit goes to the object made for this block.
            IDSignatureCallProtection data = m_TreeProtectorFactory.CreateDSignatureMacroInterface(instructionBlock);
            instructionBlock.Visit(this, data);
        }

        protected override bool Accept(IDSignatureCallProtection data, IMacroInstruction macro)
        {
            // Returns true for every macro, so the visit never stops at a macro.
            m_TempDSigValueCreator.CreateValues(macro);
            return true;
        }

        protected override bool Accept(IDSignatureCallProtection data, IGenericInstruction call) 
        {
            if (data == null) throw new ArgumentNullException("data");
            if (call == null) throw new ArgumentNullException("call");

            // AddCall inserts its macro before base.Accept continues with the call; non-call
            // generic instructions only go to the base visit.
            if (call.IsCall) data.AddCall(call);
            return base.Accept(data, call);
        }
    }
}
