using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    internal interface IGlobalFProgramContextFactory : ICalculationContextFactory
    {
        /// <summary>
        /// Creates a new GlobalFProgramBlockContext from a codedTree
        /// </summary>
        /// <param name="blockContextGroup">The global block context group</param>
        /// <param name="codedTree">The coded tree</param>
        /// <returns>A new GlobalFProgramBlockContext based on a codedTree</returns>
        IGlobalFProgramBlockContext CreateGlobalFProgramBlockContext(IBlockContextGroup blockContextGroup, ICodedTree codedTree);

        /// <summary>
        /// Creates a IGlobalFProgramCallContexts which combines the given parameters
        /// </summary>
        /// <param name="callsWithoutPropagationAndWithoutGlobalContext">List of calls without propagation and global context, so only local calls are possible</param>
        /// <param name="callsWithGlobalContext">List of calls with a global context</param>
        /// <param name="callsWithPropagationsOnly">List of propagation calls</param>
        /// <returns>IGlobalFProgramCallContexts</returns>
        IGlobalFProgramCallContexts CreateGlobalFProgramCallContexts(IEnumerable<IGlobalFProgramCallContext> callsWithoutPropagationAndWithoutGlobalContext, IEnumerable<IGlobalFProgramCallLink> callsWithGlobalContext, IEnumerable<IGlobalFProgramCallWithPropagation> callsWithPropagationsOnly);

        /// <summary>
        /// Creates a IGlobalFProgramCallContext from a given calledBlockContext 
        /// where the callerBlockContextGroup can not access neither the local db of the callable nor the global db of the fprogram
        /// </summary>
        /// <param name="callerBlockContextGroup">The callerBlockContextGroup, after created IGlobalFProgramCallContext is added to this group</param>
        /// <param name="calledProgramBlockContext">The IGlobalFProgramBlockContext where call is from</param>
        /// <param name="calledCalculationContext">The IGlobalFProgramContexts, mostly introCalculationContext and mutedCalculationContext</param>        
        /// <param name="localCallNumberOfCallable">The call number of global call in the callable, is needed to create GCTX Call correction</param>
        /// <returns>Returns the new IGlobalFProgramCallContext</returns>
        IGlobalFProgramCallContext CreateGlobalFProgramCallContextWithoutBlockEvtalinble(IBlockContextGroup callerBlockContextGroup, IGlobalFProgramBlockContext calledProgramBlockContext, ICalculationContext calledCalculationContext, uint localCallNumberOfCallable);

        /// <summary>
        /// Creates a IGlobalFProgramCallContext from a given calledBlockContext
        /// where the callerBlockContextGroup can access the local db of the callable or the global db of the fprogram
        /// </summary>
        /// <param name="callerBlockContextGroup">The callerBlockContextGroup, after created IGlobalFProgramCallContext is added to this group</param>
        /// <param name="calledProgramBlockContext">The IGlobalFProgramBlockContext where call is from</param>
        /// <param name="calledCalculationContext">The IGlobalFProgramContexts, mostly introCalculationContext and mutedCalculationContext</param>
        /// <param name="blockEvtalinble">The IBlockEvtalinble</param>
        /// <param name="localCallNumberOfCallable">The call number of global call in the callable, is needed to create GCTX Call correction</param>
        /// <returns>Returns the new IGlobalFProgramCallContext</returns>
        IGlobalFProgramCallContext CreateGlobalFProgramCallContext(IBlockContextGroup callerBlockContextGroup, IGlobalFProgramBlockContext calledProgramBlockContext, ICalculationContext calledCalculationContext, IBlockEvtalinble blockEvtalinble,  uint localCallNumberOfCallable);

        /// <summary>
        /// Creates a IArrayReferenceGlobalFProgramContext
        /// </summary>
        /// <param name="calledBlockContext">The block context of the called function</param>
        /// <param name="array">The referenced array</param>
        /// <param name="index">An index which can be used to address a specific position in the array</param>
        /// <param name="arrayReferenceContextGroup">The array reference context group wherein the created context will be added</param>
        /// <returns>the IArrayReferenceGlobalFProgramContext</returns>
        IArrayReferenceGlobalFProgramContext CreateArrayReferenceGlobalFProgramContext(IGlobalFProgramCallContext calledBlockContext, IEvtalinbleValue array, IEvtalinbleValue index, IArrayReferenceContextGroup arrayReferenceContextGroup);

        /// <summary>
        /// Creates a IGlobalFProgramCallLink
        /// </summary>
        /// <param name="callerNumber">The caller number from ICallable where the call is located</param>
        /// <param name="calledBlockContext">The called IGlobalFProgramCallContext of this context</param>
        /// <param name="globalContextDbDIntOffsetIndex">The offset of this specific call link</param>
        /// <param name="globalContextDbPropagationExpectationIndex">The propagation expectation index of the global context db where the offset ist located</param>
        /// <returns>The new IGlobalFProgramCallLink</returns>
        IGlobalFProgramCallLink CreateGlobalFProgrammCallLink(uint callerNumber, IGlobalFProgramCallContext calledBlockContext, uint globalContextDbDIntOffsetIndex, uint globalContextDbPropagationExpectationIndex);

        /// <summary>
        /// Creates a IGlobalFProgramCallWithPropagation
        /// </summary>
        /// <param name="calledBlockContext">The called IGlobalFProgramCallContext of this context</param>
        /// <param name="globalContextDbPropagationExpectationIndex">The propagation expectation index of the global context db where the offset ist located</param>
        /// <returns>The new IGlobalFProgramCallWithPropagation</returns>
        IGlobalFProgramCallWithPropagation CreateGlobalFProgramCallWithPropagation(IGlobalFProgramCallContext calledBlockContext, uint globalContextDbPropagationExpectationIndex);

        /// <summary>
        /// Creates a new IGlobalFProgramContextCreatorTreeExtractor
        /// </summary>
        /// <param name="globalCorrectionPlacement">the global correction placement to be used</param>
        /// <param name="codedTree">the coded tree to be used</param>
        /// <returns>a new IGlobalFProgramContextCreatorTreeExtractor</returns>
        IGlobalFProgramContextCreatorTreeExtractor CreateTreeExtractor(IGlobalCorrectionPlacement globalCorrectionPlacement, ICodedTree codedTree);

        /// <summary>
        /// Creates a IGlobalFProgramCorrectionLinkCreator
        /// </summary>
        /// <param name="globalContextDIntMembers">The global value database (only DInt members because that is how the temporary storage is accessed in our approach</param>
        /// <param name="valueDatabase">The global correction database to be used</param>
        /// <param name="correctionDataBlock">the correction data block element from the fob</param>
        /// <param name="callIndex">the call index</param>
        /// <param name="valueOverview">The value overview representing the correction data block needed to create global correction link</param>
        /// <returns>A new IGlobalFProgramCorrectionLinkCreator</returns>
        IGlobalFProgramCorrectionLinkCreator CreateCorrectionLinkCreator(ICompileInterfaceMember[] globalContextDIntMembers, IValueDatabase valueDatabase, IFDataBlock correctionDataBlock, int callIndex, ICorrectionDbValueOverview valueOverview);

        /// <summary>
        /// Creates a IGlobalFProgramJumpLabelCorrectionLink from the macro jump label identifier
        /// </summary>
        /// <param name="correctionBlockContextGroup">The correction block context group which contains global block contexts</param>
        /// <param name="correctionDataMemberEntries">List of correction data member entries</param>
        /// <param name="correctionDataBlockEntries">List of correction data block entries</param>
        /// <returns>A new IGlobalFProgramJumpLabelCorrectionLink</returns>
        IGlobalFProgramJumpLabelCorrectionLink CreateGlobalFProgramJumpLabelCorrectionLink(ICorrectionBlockContextGroup correctionBlockContextGroup, IEnumerable<ICorrectionDataMemberEntry> correctionDataMemberEntries, IEnumerable<ICorrectionDataBlockEntry> correctionDataBlockEntries);

        /// <summary>
        /// Creates a IJumpLabelVariableReadWriteContextState
        /// </summary>
        /// <param name="variableContextState">The variable context state</param>
        /// <returns>A new IJumpLabelVariableReadWriteContextState</returns>
        IJumpLabelVariableReadWriteContextState CreateJumpLabelVariableReadWriteContextState(IVariableContextState variableContextState);

        /// <summary>
        /// Creates a ICorrectionBlockEntry
        /// </summary>
        /// <param name="readElement">The global context element where the variable should be read</param>
        /// <param name="writeElement">The global context element where the variable should be written</param>
        /// <param name="associatedGlobalValue">The associated global value</param>
        /// <returns>A new ICorrectionBlockEntry</returns>
        ICorrectionBlockEntry CreateCorrectionBlockEntry(IGlobalContextElement readElement, IGlobalContextElement writeElement, IEvtalinbleValue associatedGlobalValue);

        /// <summary>
        /// Creates a ICorrectionBlockEntry
        /// </summary>
        /// <param name="readOnlyElement">The global context element where the variable should be read</param>
        /// <param name="associatedGlobalValue">The associated global value</param>
        /// <returns>A new ICorrectionBlockEntry</returns>
        ICorrectionBlockEntry CreateCorrectionBlockEntry(IGlobalContextElement readOnlyElement, IEvtalinbleValue associatedGlobalValue);

        /// <summary>
        /// Creates a ICorrectionDataBlockEntry, needed to store in ICorrectionDataMemberEntry
        /// </summary>
        /// <param name="dataBlock">The data block</param>
        /// <param name="firstDataMemberEntry">The first ICorrectionDataMemberNextEntry</param>
        /// <returns>The new ICorrectionDataBlockEntry</returns>
        ICorrectionDataBlockEntry CreateCorrectionDataBlockEntry(IFDataBlock dataBlock, ICorrectionDataMemberNextEntry firstDataMemberEntry);

        /// <summary>
        /// Creates a ICorrectionDataMemberEntry
        /// </summary>
        /// <param name="correctionValue">The correction value</param>
        /// <param name="globalValue">The global value</param>
        /// <param name="correctionDataMemberNextEntry">The data member next entry</param>
        /// <returns>A new ICorrectionDataMemberEntry</returns>
        ICorrectionDataMemberEntry CreateCorrectionDataMemberEntry(ICalculationFormulaContext correctionValue, IEvtalinbleValue globalValue, ICorrectionDataMemberNextEntry correctionDataMemberNextEntry);

        /// <summary>
        /// A ICorrectionDataMemberNextEntry
        /// </summary>
        /// <returns>A new ICorrectionDataMemberNextEntry</returns>
        ICorrectionDataMemberNextEntry CreateCorrectionDataMemberNextEntry();

        /// <summary>
        /// Creates a IReferenceWiringContext
        /// </summary>
        /// <param name="sourceRefValue">The value where the reference to wire originates from</param>
        /// <param name="targetRefValue">The value where the reference to wire targets</param>
        /// <returns>A new IReferenceWiringContext</returns>
        IReferenceWiringContext CreateReferenceWiringContext(IEvtalinbleValue sourceRefValue, IInterfaceValue targetRefValue);

        /// <summary>
        /// Creates a ICorrectionDbValueOverview
        /// </summary>
        /// <param name="correctionDataBlock">The correction data block</param>
        /// <returns>A new ICorrectionDbValueOverview</returns>
        ICorrectionDbValueOverview CreateCorrectionDbValueOverview(IFDataBlock correctionDataBlock);
    }
}
