using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.FOperandModel;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories
{
  /// <summary>
  /// Builds the nodes of the element tree the signature is computed over. Each method takes the
  /// parent the new element belongs under, except the top-level and global reference elements,
  /// which start a tree.
  /// </summary>
  internal interface IFunctionalElementFactory
  {
    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentFElement, IReferenceHandler parentReferenceHandler, string regardingFEIdentifier);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IContainerFunctionalElement GetGlobalReferencesFunctionalElement(string name);


    /// <summary>
    /// Takes no parent, so the program element sits at or near the top of the tree.
    /// </summary>
    IContainerFunctionalElement GetFProgramFunctionalElement();


    /// <summary>
    /// Create functional element without a source instruction
    /// </summary>
    IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup);


    /// <summary>
    /// Create functional element with a source instruction
    /// </summary>
    ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlockExtension block, int estimatedCountOfChildren = 3);


    /// <summary>
    /// Create functional element without a source instruction
    /// </summary>
    ICompileSignatureCodeBlockFunctionalElement GetCodeBlockFunctionalElementForCompileSignature(IContainerFunctionalElement parentFElement, IFCodeBlock block);


    /// <summary>
    /// Create functional element with a source instruction
    /// </summary>
    IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFOrganisationBlock block, int estimatedCountOfChildrenBlocks = 3);


    /// <summary>
    /// Create functional element with a source instruction
    /// </summary>
    IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock block);


    /// <summary>
    /// Unlike the code block variant, this one takes no estimated child count.
    /// </summary>
    ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFLibraryBlock block);


    /// <summary>
    /// Create functional element without a source instruction
    /// </summary>
    IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IIdentDataAccess identDataAccess);


    /// <summary>
    /// Create DB functional element with a source instruction but without a source instruction null check
    /// </summary>
    IFunctionalElement GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock dataBlock);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IFunctionalElement GetRestoredReferenceObjectFunctionalElement(IContainerFunctionalElement parentElement, IKnowHowProtectedFunctionalSignatureElement elementStorage);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement);


    /// <summary>
    /// Create functional element with a source instruction.
    /// </summary>
    IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement,
      IIdentDataAccess identDataAccess);


    /// <summary>
    /// Create functional element with a source instruction.
    /// </summary>
    IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess);

    /// <summary>
    /// Create functional element with a source instruction.
    /// </summary>
    IFunctionalElement GetCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess);

    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IContainerFunctionalElement GetGroupFunctionalElement(IContainerFunctionalElement parentFElement, bool isOrderRelevant, string name);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IContainerFunctionalElement GetOperationFunctionalElement(IContainerFunctionalElement parentFElement,
                                                   string name);


    /// <summary>
    /// Create functional element without a source instruction.
    /// </summary>
    IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentFElement, string name, IOperatorDescriptionData operatorDescriptionData);


    /// <summary>
    /// Create functional element with a source instruction.
    /// </summary>
    IFunctionalElement GetOperandFunctionalElement(IContainerFunctionalElement parentFElement, string name, IOperandDescriptionData operandDescription);


    /// <summary>
    /// Try pattern: returns false when no element is made for the given source instruction, and the
    /// out element is then not to be used. TSource must be a reference type that implements
    /// ISourceElement.
    /// </summary>
    bool TryGetFunctionalElement<TSource>(ICodeBlockFunctionalElement parentFElement,
                                           TSource sourceInstruction,
                                           out IFunctionalElement functionalElement) where TSource : class, ISourceElement;


    IBlockInterfaceAccessor GetBlockInterfaceAccessor();

    /// <summary>
    /// Instance identifiers are taken as a sequence, so one operand can be described by several of
    /// them together with its field name.
    /// </summary>
    IOperandDescriptionData GetOperandDescriptionData(IEnumerable<uint> instanceIdentifiers, string fieldname, string debugInfo = "");

    /// <summary>
    /// When typeIdentifiersAreRelevant is false, the source and destination type identifiers are
    /// passed but do not count. debugInfo defaults to an empty string.
    /// </summary>
    IOperatorDescriptionData GetOperatorDescriptionData(uint operatorIdentifier, uint sourceTypeIdentifer, uint destTypeIdentifier, bool typeIdentifiersAreRelevant, uint relatedMacroInterfaceIdentifier, string debugInfo = "");

    /// <summary>
    /// Create functional element with a source instruction.
    /// </summary>
    IFunctionalElement GetFCommunicationFunctionalElement(IContainerFunctionalElement parentFElement, IFCommunication fCommunication, IFRuntimegroup fRuntimegroup);

    /// <summary>
    /// Create functional element with a source instruction.
    /// </summary>
    IFunctionalElement GetFModuleDriverInitializationFunctionalElement(IContainerFunctionalElement parentFElement, IFModule fModule, IFRuntimegroup fRuntimegroup);

    /// <summary>
    /// Create functional element with a source instruction
    /// </summary>
    IFunctionalElement GetUserKnowHowCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlock fBlock, IEnumerable<IFModule> usedFModules, IEnumerable<IFCommunication> usedCommunications);
  }
}
