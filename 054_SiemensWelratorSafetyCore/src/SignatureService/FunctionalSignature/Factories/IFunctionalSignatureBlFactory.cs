using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Strategies;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories{
    /// <summary>
    /// Creates all sub-components that are used to create the functional signature of an F-CPU.
    /// </summary>
    /// <remarks>This is the first level to which knows about real Controlbase classes.</remarks>
    internal interface IFunctionalSignatureBlFactory : IDisposable{
        #region plc block elements

        /// <summary>
        /// Factory method to serve the functional signature components.
        /// </summary>
        /// <returns>Instance to parse CodeBlocks.</returns>
        IBlockParser GetBlockParser ();

        #endregion plc block elements
        #region fe tree

        /// <summary>
        /// Factory method to serve the dependency resolution component.
        /// </summary>
        /// <typeparam name="TSource">Source element type. One of <see cref="IBitElement"/>, <see cref="IBlockElement"/>.</typeparam>
        /// <typeparam name="TConn">Connection type.</typeparam>
        /// <returns>Instance to store ConnectionsData.</returns>
        IDependencyResolution GetDependencyResolution<TSource, TConn> ()
            where TSource : class, ISourceElement, ISourceElementConnections<TConn>;

        /// <summary>
        /// Factory method to serve the functional signature components.
        /// </summary>
        /// <param name="dependencyResolution">instance of a FE-Tree creator.</param>
        /// <param name="blockParser"></param>
        /// <returns>Instance to create fe trees.</returns>
        IFETreeCreator GetTreeCreator(IDependencyResolution dependencyResolution, IBlockParser blockParser);

        /// <summary>
        /// Instance that serves creation of <see cref="IFunctionalElement"/>
        /// </summary>
        /// <returns>creation service.</returns>
        IFunctionalElementFactory GetFunctionalElementFactory();

        /// <summary>
        /// Factory method to create functional element detection instance.
        /// </summary>
        /// <returns></returns>
        IFunctionalElementDetection GetNodeBasedFunctionalElementDetection ();

        /// <summary>
        /// Factory method to create instruction based functional element detection component.
        /// </summary>
        /// <returns></returns>
        IFunctionalElementDetection GetInstructionBasedFunctionalElementDetection ();

        /// <summary>
        /// Factory method to create statement based functional element detection component.
        /// </summary>
        /// <returns></returns>
        IFunctionalElementDetection GetParameterBasedFunctionalElementDetection ();

        #endregion fe tree
        #region fs
        /// <summary>
        /// Factory method to create FSignature instance parts.
        /// </summary>
        /// <returns>Functional signature instance part creator instance.</returns>
        IFSignaturePartFactory GetFSignaturePartFactory ();

        /// <summary>
        /// Factory method to create FETree serializer instance part.
        /// </summary>
        /// <returns>Instance part.</returns>
        IFProgramFETreeSerializer GetFETreeSerializer();

        /// <summary>
        /// Factory method to create FSignature writer instance part.
        /// </summary>
        /// <returns>Instance part.</returns>
        IFSignatureWriter GetFSignatureWriter();

        /// <summary>
        /// Get an fs writer that writes more detailed signature data for fs compile revision debbuging purposes
        /// </summary>
        /// <returns></returns>
        IFSignatureWriter GetCompileSignatureStartValueWriter();

        /// <summary>
        /// Factory method to create an ident wrapper factory.
        /// </summary>
        /// <returns>instance.</returns>
        IIdentWrapperFactory GetIdentWrapperFactory ();


        /// <summary>
        /// Factory method for the creation of a <see cref="IIdentDataAccessFactory"/> instance.
        /// </summary>
        /// <returns>Instance.</returns>
        IIdentDataAccessFactory GetIdentDataAccessFactory ();

        /// <summary>
        /// Factory to create an instance which serves functionality to access identifier information/
        /// </summary>
        /// <returns>Instance.</returns>
        ILibIdentifierAccessor GetLibIdentifierAccessor();

        /// <summary>
        /// Factory to create an instance which serves functionality to access peripheral identification information.
        /// </summary>
        /// <returns>Instance.</returns>
        IPeripheryIdentificationAccessor GetPeripheryIdentificationAccessor();

        /// <summary>
        /// Factory to create an instance which serves functionality to access coded identification information.
        /// </summary>
        /// <returns>Instance.</returns>
        ICodedIdentificationCalculator GetCodedIdentificationCalculator();

        /// <summary>
        /// Factory method to get an instance of <see cref="IBlockInterfaceSignatureCalculatorFactory"/>
        /// </summary>
        /// <returns>The requested instance.</returns>
        IBlockInterfaceSignatureCalculatorFactory GetBlockInterfaceSignatureCalculatorFactory();

        /// <summary>
        /// Factory method to get an instance of <see cref="IBlockInterfaceSignatureCalculator"/>
        /// </summary>
        /// <returns>The requested instance.</returns>
        IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator();

        /// <summary>
        /// Get the signatures for a CPU.
        /// </summary>
        /// <param name="calculatedSignatures">data bags with the signatures.</param>
        /// <typeparam name="T">Type of signature, an enumeration.</typeparam>
        /// <returns>Data container.</returns>
        IFunctionalSignaturesData<T> GetFunctionalSignaturesData<T>(ICalculatedSignatures calculatedSignatures) where T : struct, IConvertible;

        /// <summary>
        /// Creates a <see cref="IFunctionalSignaturesBlockData{T}"/>.
        /// </summary>
        /// <param name="calculatedSignatures">data bags with the signatures.</param>
        /// <param name="blockSignatures">Signature values per block.</param>
        /// <typeparam name="T">Type of signature, an enumeration.</typeparam>
        /// <returns>instfance.</returns>
        IFunctionalSignaturesBlockData<T> GetFunctionalSignaturesBlockData<T>(ICalculatedSignatures calculatedSignatures, IDictionary<IFBlock, T> blockSignatures) where T : struct, IConvertible;

        /// <summary>
        /// Creates a <see cref="IBlockInterfaceAccessor"/>
        /// </summary>
        /// <returns></returns>
        IBlockInterfaceAccessor GetBlockInterfaceAccessor();

        /// <summary>
        /// Factory method to obtain a new instance of <see cref="IDataTypeMapper" />. The mapper is used to translate
        /// between the view representation used by the FOM and the serialized representation used within the signatures.
        /// </summary>
        /// <returns>The requested mapping component.</returns>
        IDataTypeMapper GetDataTypeMapper();

        /// <summary>
        /// Factory to create an instance which resolves the datamembers of IDB interfaces.
        /// </summary>
        /// <returns>Instance.</returns>
        IDataMemberResolver GetDataMemberResolver();

        /// <summary>
        /// Factory Interface for a <see cref="IFunctionalHardwareSignatureAccessor"/> instance.
        /// </summary>
        /// <param name="fhwsCalculationSource">Indicates whether signatures are calculated from driver module IDB or peripheral module type/discrepancy code.</param>
        /// <returns>instance.</returns>
        IFunctionalHardwareSignatureAccessor GetFunctionalHardwareSignatureAccessor(FhwsCalculationSource fhwsCalculationSource = FhwsCalculationSource.PriorityOnIdb);

        /// <summary>
        /// Get the instance which can calculate the functional hardware signatures for modules.
        /// </summary>
        /// <param name="fhwsCalculationSource"></param>
        /// <returns></returns>
        IModuleFunctionalHardwareSignatureCalculator GetModuleFunctionalHardwareSignatureCalculator(FhwsCalculationSource fhwsCalculationSource);

        /// <summary>
        /// Creates a <see cref="IDiverseModuleBitAddresses"/>
        /// </summary>
        /// <param name="fCpu"><see cref="IFCpu"/> the diverse bit addresses shall be collected for.</param>
        /// <returns><see cref="IDiverseModuleBitAddresses"/> object.</returns>
        IDiverseModuleBitAddresses GetDiverseModuleBitAddresses( IFCpu fCpu );
        
        /// <summary>
        /// Get the Instance which serves the functional signature calculation process for one <see cref="IFCpu"/>.
        /// </summary>
        /// <returns>calculation instance.</returns>
        IFSignatureCalculation GetFSigCalulation();

        /// <summary>
        /// Get a <see cref="IFSignatureCalculatorFactory"/>
        /// </summary>
        /// <returns>Instance.</returns>
        IFSignatureCalculatorFactory GetFSignatureCalculatorFactory();

        /// <summary>
        /// Provides an instance of <see cref="IFSignatureCalculatorFactory"/> to fill up <see cref="IFSignatureCalculation"/>
        /// </summary>
        /// <returns></returns>
        IFSignatureCalculatorFactory GetFSystemSignatureCalculatorFactory();

        /// <summary>
        /// Provides an instance of <see cref="IFSignatureFactory"/> to create calculation result objects.
        /// </summary>
        /// <returns></returns>
        IFSignatureFactory GetFSignatureFactory();

        #endregion fs

        #region Calculation

        /// <summary>
        /// Get the instance which simulates in the structures of a FS program.
        /// </summary>
        /// <returns>Instance.</returns>
        IFECalculationStrategy GetGraphSortFirstCalculationStrategy ();

        /// <summary>
        /// Factory method to create a new <see cref="ICompileSignatureCodeBlockFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <param name="block">The represented codeblock which is addressed by this functional element.</param>
        /// <returns>new instance.</returns>
        ICompileSignatureCodeBlockFunctionalElement GetCompileSignatureCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IFCodeBlock block);

        /// <summary>
        /// Creates an instance of <see cref="IContainerFunctionalElement"/> for a <see cref="IFRuntimegroup"/>
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="fRuntimegroup">the FRTG the element is created for</param>
        /// <param name="globalReferenceHandler"></param>
        /// <param name="systemBlocksHandler"></param>
        /// <param name="fCommunications">container for all <see cref="IFCommunication"/> in that F-RTG instance.</param>
        /// <param name="fModules">container for all <see cref="IFModule"/> in that F-RTG instance.</param>
        /// <returns></returns>
        IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, IFRuntimegroup fRuntimegroup, IGlobalReferenceHandler globalReferenceHandler, ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement fCommunications, IContainerFunctionalElement fModules);

        /// <summary>
        /// Creates an instance of <see cref="IContainerFunctionalElement"/> for a <see cref="IFProgram"/>
        /// </summary>
        /// <param name="systemBlocksHandler"></param>
        /// <param name="ioWirings">Functional element representing i/o wirings of fRTGs</param>
        /// <returns></returns>
        IContainerFunctionalElement GetFProgramFunctionalElement(ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement ioWirings);

        /// <summary>
        /// Creates an instance of <see cref="IContainerFunctionalElement"/> for a <see cref="IFOrganisationBlock"/>
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="estimatedCountOfChildrenBlocks"></param>
        /// <returns></returns>
        IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(IContainerFunctionalElement parentElement, int estimatedCountOfChildrenBlocks = 3);

        /// <summary>
        /// Get a <see cref="IContainerFunctionalElement"/> object holding all referenced (but not used) elements.
        /// </summary>
        /// <returns>Container.</returns>
        IContainerFunctionalElement GetGlobalReferences();

        /// <summary>
        /// Get a <see cref="IContainerFunctionalElement"/> object holding all referenced system blocks.
        /// </summary>
        /// <returns>Container.</returns>
        IContainerFunctionalElement GetSystemBlocksFunctionalElement();

        /// <summary>
        /// Creates reference functional element for dedicated references in code blocks
        /// </summary>
        /// <param name="parentElement">Container for the dedicated referenced objects</param>
        /// <param name="parentReferenceHandler">Functional element of the referencing block</param>
        /// <returns></returns>
        IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentElement, IReferenceHandler parentReferenceHandler);

        /// <summary>
        /// Get a <see cref="ICodeBlockFunctionalElement"/>.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="estimatedCountOfChildren">the estimation of how many children instances will be attached.</param>
        /// <returns></returns>
        ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, int estimatedCountOfChildren = 3);

        /// <summary>
        /// Get a <see cref="IDataBlockFunctionalElement"/>
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentElement);

        /// <summary>
        /// Get a <see cref="ILibraryCodeBlockFunctionalElement"/>
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentElement);

        /// <summary>
        /// Get a <see cref="IFlowFunctionalElement"/> functional element.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IFunctionalElement GetFlowFunctionalElement(ICodeBlockFunctionalElement parentElement);


        /// <summary>
        /// Get a <see cref="ICodeBlockFunctionalElement"/> instance for a System block.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="identDataAccess"></param>
        /// <returns></returns>
        IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IIdentDataAccess identDataAccess);

        /// <summary>
        /// Get a <see cref="IDataBlockFunctionalElement"/> instance for a System block.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IDataBlockFunctionalElement GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentElement);

        /// <summary>
        /// Get a <see cref="IReferenceObjectFunctionalElement"/>.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement);

        /// <summary>
        /// Get a <see cref="IDBReferenceObjectFunctionalElement"/>.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement);

        /// <summary>
        /// Get an <see cref="IImpactFunctionalElement"/> wrapping the calling code block.
        /// </summary>
        /// <param name="parent">Owner of the functional element.</param>
        /// <param name="declaringFunctionalElement">functional element which calls.</param>
        /// <returns></returns>
        IFunctionalElement GetImpactFunctionalElement( ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement );

        /// <summary>
        /// Gets an <see cref="IImpactFunctionalElement"/> wrapping the DB State of the calling code block.
        /// </summary>
        /// <param name="parent">Owner of the functional element.</param>
        /// <param name="identDataAccess">Holds the declaration type.</param>
        /// <param name="declaringFunctionalElement">Functional element which holds one reference to this instance.</param>
        /// <returns></returns>
        IFunctionalElement GetDBStateImpactFunctionalElement( ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess );

        /// <summary>
        /// Creates a <see cref="ICalledUserBlockFunctionalElement"/>
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="declaringFunctionalElement"></param>
        /// <param name="identDataAccess"></param>
        /// <returns></returns>
        IFunctionalElement GetCalledUserBlockFunctionalElement( ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess );

        /// <summary>
        /// Creates a <see cref="ICalledLibBlockFunctionalElement"/>.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="declaringFunctionalElement"></param>
        /// <param name="identDataAccess"></param>
        /// <returns></returns>
        IFunctionalElement GetCalledLibBlockFunctionalElement( ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess );

        /// <summary>
        /// Creates a <see cref="IGroupFunctionalElement"/>
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="isOrderRelevant"></param>
        /// <returns></returns>
        IFunctionalElement GetGroupFunctionalElement( IContainerFunctionalElement parentElement, bool isOrderRelevant );

        /// <summary>
        /// Creates a <see cref="IOperationFunctionalElement"/>
        /// </summary>
        /// <param name="parentFElement"></param>
        /// <returns></returns>
        IFunctionalElement GetOperationFunctionalElement( IContainerFunctionalElement parentFElement );

        /// <summary>
        /// Creates a <see cref="IOperatorFunctionalElement"/>
        /// </summary>
        /// <param name="parentFElement"></param>
        /// <param name="operatorDescriptionData"></param>
        /// <returns></returns>
        IFunctionalElement GetOperatorFunctionalElement( IContainerFunctionalElement parentFElement, IOperatorDescriptionData operatorDescriptionData );

        /// <summary>
        /// Creates a <see cref="IOperandFunctionalElement"/>
        /// </summary>
        /// <param name="parentFElement"></param>
        /// <param name="operandDescription"></param>
        /// <returns></returns>
        IFunctionalElement GetOperandFunctionalElement( IContainerFunctionalElement parentFElement, IOperandDescriptionData operandDescription );

        /// <summary>
        /// Creates a <see cref="IIoWiringsFunctionalElement"/>
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IFunctionalElement GetIoWiringsFunctionalElement( IContainerFunctionalElement parentElement );

        /// <summary>
        /// Factory method to create a new <see cref="IDefaultFunctionalElement"/> instance wrapped by a functional element.<see cref="IFunctionalElement"/>.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetDefaultFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IMacroFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetMacroFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IProxyFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetProxyFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;


        /// <summary>
        /// Factory method to create a new <see cref="ITabOperandFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetTabOperandFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IUserCallFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetUserCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="ILibCallFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetLibCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="ICodedCallFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetCodedCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="ILocalDataFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetLocalDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IDBReadAccessFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetDBReadAccessFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IDBStateFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetDBStateFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IOutputDataFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetOutputDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="INeutralFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetNeutralFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;
 
        /// <summary>
        /// Factory method to create a new <see cref="ILabelFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetLabelFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        /// <summary>
        /// Factory method to create a new <see cref="IJumpFunctionalElement"/> instance wrapped by a functional element.
        /// </summary>
        /// <param name="parentElement">the parent which holds the functional element.</param>
        /// <typeparam name="TSource">the represented instance which is addressed by this functional element.</typeparam>
        /// <returns>new instance.</returns>
        IFunctionalElement GetJumpFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement;

        #endregion Calculation

        #region KnowHowProtection

        /// <summary>
        /// Create the function element needed to calculate functional signatures for usera codeblocks
        /// </summary>
        /// <param name="parentFElement">Parent functional element owning the usercodeblocks functional element</param>
        /// <param name="fBlock">fom block representing the user codeblock</param>
        /// <param name="usedFModules">List of modules used by the code block</param>
        /// <param name="usedCommunications">List of communications used by the codeblock</param>
        /// <returns>Functional element representing the user code block functional signature</returns>
        IFunctionalElement GetUserKnowHowCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlock fBlock, IEnumerable<IFModule> usedFModules,IEnumerable<IFCommunication> usedCommunications);

        /// <summary>
        /// Create a new referenceobject functional element from an existing persistent referenceobject signature
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="persistentSignature"></param>
        /// <returns></returns>
        IFunctionalElement GetRestoredReferenceObjectFunctionalElement(IContainerFunctionalElement parentElement, Entities.FOM.IKnowHowProtectedFunctionalSignatureElement persistentSignature);

        /// <summary>
        /// Creates an <see cref="IContainerFunctionalElement"/> instance for holding communication instances
        /// </summary>
        /// <param name="parentElement">Parent functional element, usualy the fRTG functional element</param>
        /// <returns></returns>
        IFunctionalElement GetFCommunicationsContainerFunctionalElement(IContainerFunctionalElement parentElement);

        /// <summary>
        /// Creates an <see cref="IFunctionalElement"/> instance for   a single <see cref="IFCommunication" /> instance
        /// </summary>
        /// <param name="parentElement">Parent functional element, usuualy the FCommunications-element</param>
        /// <param name="communication">Associated <see cref="IFCommunication"/> instance</param>
        /// <param name="fRuntimegroup">Parent FRTG</param>
        /// <returns></returns>
        IFunctionalElement GetFCommunicationFunctionalElement(IContainerFunctionalElement parentElement, IFCommunication communication, IFRuntimegroup fRuntimegroup);

        /// <summary>
        /// Creates an <see cref="IFunctionalElement"/> for a module driver initialization
        /// </summary>
        /// <param name="parentElement">Parent functional element</param>
        /// <param name="module">Communication associated with this initialization</param>
        /// <param name="fRuntimegroup">Parent FRTG</param>
        /// <returns></returns>
        IFunctionalElement GetFModuleDriverInitializationFunctionalElement(IContainerFunctionalElement parentElement, IFModule module, IFRuntimegroup fRuntimegroup);

        /// <summary>
        /// Create a <see cref="IContainerFunctionalElement"/> object for module driver initialization
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        IFunctionalElement GetFModuleDriverInitializationsContainerFunctionalElement(IContainerFunctionalElement parentElement);

        /// <summary>
        /// Prerequisite for the caching. Cache the set of IB/UC for a CPU.
        /// </summary>
        ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        #endregion KnowHowProtection
    }
}
