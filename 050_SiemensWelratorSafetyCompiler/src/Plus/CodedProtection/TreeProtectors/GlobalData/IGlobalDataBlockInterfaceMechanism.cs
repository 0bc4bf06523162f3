using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalDataBlockInterfaceMechanism
    {
        IEnumerable<IGlobalContextGroup> GetGroupsForCCorr(IInstructionBlock block,
            IGlobalContextLocalAccessRecord localAccessRecord);

        /// <summary>
        /// Each CCorr element is paired with the correction memory that holds it in CCorr.
        /// </summary>
        IEnumerable<System.Tuple<IGlobalContextElement, IGlobalContextCorrectionMemoryInCcorr>> GetCCorrElementsFor(
            IBlockContextGroup blockContextGroup);

        IEnumerable<IGlobalContextGroup> GetGroupsForDCorr(IInstructionBlock instructionBlock,
            IGlobalContextLocalAccessRecord localAccessRecord);

        /// <summary>
        /// Get's all global context groups for FBlocks/DBs which need an init only for static initialization.
        /// Since we have the problem that we do not have any knowledge of unused inits, we have to assume
        /// that they are always used. To counter the Unused init we have to propagate the InstanceBSignature
        /// to a compile interface member in the db itself. All FBs instance bsig are in one array of
        /// a single DInt value, whereas the FBs have continous FB numbers. So we create a global context group
        /// with only a read node with the corresponding static name 
        /// assignment to the correct database member.
        /// Reading n-nodes do not have to displayed, but also do no harm.
        /// This function is also applicable to FBs which are not yet an instance.
        /// </summary>
        IEnumerable<IGlobalContextGroup> GetGroupsForStaticInitOnly(IInstructionBlock instructionBlock);
        /// <summary>
        /// Variant for library blocks.
        /// </summary>
        IEnumerable<IGlobalContextGroup> GetGroupsForStaticInitOnlyForLibraryBlock(IInstructionBlock instructionBlock);

        IEnumerable<IGlobalContextGroup> GetGroupsForVirtuaInOuts(IInstructionBlock instructionBlock,
            IGlobalContextLocalAccessRecord accessRecord);
        /// <summary>
        /// Checks that no element of the group wires to itself.
        /// </summary>
        void CheckBlockContextGroupForCorrectNeverWireToItself(IBlockContextGroup blockContextGroup);
        IEnumerable<IGlobalContextGroup> GetGroupsForArrayReference(IInstructionBlock instructionBlock,
            IGlobalContextLocalAccessRecord accessRecord);
    }
}
