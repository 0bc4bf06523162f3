/*
 * Declares how every kind of functional element used in signature calculation is created: the
 * program element, runtime groups, organisation, code, data, library and system blocks, and,
 * inside code blocks, reference, impact, call, group, operation, operator and operand elements.
 * Apart from the program element, each element creator takes the parent it is placed under, so
 * parents must be created before their children and the tree is built from the program element
 * downward. The operator and operand creators take description data that this same interface
 * produces through its two description-data methods, so that data is obtained first. It also hands
 * out a block interface accessor.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories
{
    /// <summary>
    ///     Factory to create all functional elements used in calculation
    /// </summary>
    internal interface IFunctionalElementFactory
    {
        /// <summary>
        /// Besides the parent container, this takes the parent's reference handler and an
        /// identifier string, and returns only the general IFunctionalElement type.
        /// </summary>
        IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentFElement,
            IReferenceHandler parentReferenceHandler, string regardingFEIdentifier);

        IContainerFunctionalElement GetFProgramFunctionalElement();

        IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement,
            IFRuntimegroup runtimegroup);

        /// <summary>
        /// When the caller omits estimatedCountOfChildren it is 3; the block is passed as an
        /// IFBlockExtension rather than a concrete block type.
        /// </summary>
        ICodeBlockFunctionalElement
            GetCodeBlockFunctionalElement(
                IContainerFunctionalElement parentFElement,
                IFBlockExtension block,
                int estimatedCountOfChildren = 3);

        /// <summary>
        /// When the caller omits estimatedCountOfChildrenBlocks it is 3, the same default as the
        /// code block creator.
        /// </summary>
        IContainerFunctionalElement
            GetFOrganisationBlockFunctionalElement(
                IContainerFunctionalElement parentFElement,
                IFOrganisationBlock block,
                int estimatedCountOfChildrenBlocks = 3);

        IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentFElement,
            IFDataBlock block);

        ILibraryCodeBlockFunctionalElement
            GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement,
                IFLibraryBlock block);

        /// <summary>
        /// The system code block creator receives ident data access instead of a block, while the
        /// two system data block creators below receive an IFDataBlock.
        /// </summary>
        IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement,
            IIdentDataAccess identDataAccess);

        IFunctionalElement
            GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock dataBlock);

        IFunctionalElement
            GetModuleDriverSystemDataBlockFunctionalElement(IContainerFunctionalElement parentFElement,
                IFDataBlock dataBlock);

        /// <summary>
        /// From here on the parent must be a code block element, not just any container, and the
        /// declaring element is passed too, so the element that declares the referenced item has to
        /// exist before these are created.
        /// </summary>
        IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement);

        IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement);

        IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement);

        /// <summary>
        /// The DB-state impact and both call creators additionally take ident data access, unlike
        /// the plain reference and impact creators above.
        /// </summary>
        IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess);

        IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess);

        IFunctionalElement GetCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess);

        /// <summary>
        /// Group, operation, operator and operand creators take a name string; only the group also
        /// takes isOrderRelevant.
        /// </summary>
        IContainerFunctionalElement GetGroupFunctionalElement(
            IContainerFunctionalElement parentFElement,
            bool isOrderRelevant,
            string name);

        IContainerFunctionalElement GetOperationFunctionalElement(
            IContainerFunctionalElement parentFElement,
            string name);

        IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentFElement,
            string name,
            IOperatorDescriptionData operatorDescriptionData);

        IFunctionalElement GetOperandFunctionalElement(
            IContainerFunctionalElement parentFElement,
            string name,
            IOperandDescriptionData operandDescription);

        /// <summary>
        /// Follows the Try pattern: the bool result reports success and the element comes back
        /// through the out parameter. TSource must be a reference type implementing ISourceElement
        /// and can be inferred from the sourceInstruction argument.
        /// </summary>
        bool TryGetFunctionalElement<TSource>(
            ICodeBlockFunctionalElement parentFElement,
            TSource sourceInstruction,
            out IFunctionalElement functionalElement)
            where TSource : class, ISourceElement;

        IBlockInterfaceAccessor GetBlockInterfaceAccessor();

        /// <summary>
        /// Combines a sequence of instance identifiers with a field name; debugInfo is optional.
        /// The result is what GetOperandFunctionalElement expects.
        /// </summary>
        IOperandDescriptionData GetOperandDescriptionData(
            IEnumerable<uint> instanceIdentifiers,
            string fieldname,
            string debugInfo = "");

        /// <summary>
        /// Takes a single unsigned operator identifier; the result is what
        /// GetOperatorFunctionalElement expects.
        /// </summary>
        IOperatorDescriptionData GetOperatorDescriptionData(uint operatorIdentifier, string debugInfo = "");
    }
}
