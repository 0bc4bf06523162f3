/*
 * Top-level factory of the functional-signature business logic, handing out parsing, tree
 * creation, dependency resolution, serialization, identification access, block interface handling
 * and signature calculation services, plus a creator for each kind of functional element. Several
 * getters consume what others return: the tree creator needs a dependency resolution and a block
 * parser, and element creators take accessors such as ILibIdentifierAccessor or
 * IBlockInterfaceSignatureCalculator that this factory also hands out. Unlike
 * IFunctionalElementFactory, its element creators take no block, name or identifier string, only
 * parents and service objects. Because it extends IDisposable, whoever obtains the factory owns it
 * and should dispose it when finished.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Strategies;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    internal interface IFunctionalSignatureBlFactory : IDisposable
    {
        IBlockParser GetBlockParser();


        /// <summary>
        /// Both argument types are what GetDependencyResolution and GetBlockParser return, so a
        /// caller typically obtains those before asking for a tree creator.
        /// </summary>
        IFETreeCreator GetTreeCreator(IDependencyResolution dependencyResolution, IBlockParser blockParser);


        IFunctionalElementDetection GetNodeBasedFunctionalElementDetection();


        /// <summary>
        /// TSource must be a reference type that is a source element and also exposes connections
        /// of type TConn; neither type argument appears among the parameters, so both must be
        /// written out explicitly at the call site.
        /// </summary>
        IDependencyResolution GetDependencyResolution<TSource, TConn>()
            where TSource : class, ISourceElement, ISourceElementConnections<TConn>;

        ITreeBuilder GetTreeBuilder();

        /// <summary>
        /// The serializer writes the program's element tree, and the writer handles signatures;
        /// both are taken without arguments.
        /// </summary>
        IFProgramFETreeSerializer GetFETreeSerializer();
        IFSignatureWriter GetFSignatureWriter();

        IIdentWrapperFactory GetIdentWrapperFactory();

        IIdentDataAccessFactory GetIdentDataAccessFactory();
        /// <summary>
        /// The library identifier accessor returned here is the one several element creators below
        /// require as a parameter.
        /// </summary>
        ILibIdentifierAccessor GetLibIdentifierAccessor();


        IPeripheryIdentificationAccessor GetPeripheryIdentificationAccessor();


        IBlockInterfaceSignatureCalculatorFactory GetBlockInterfaceSignatureCalculatorFactory();


        /// <summary>
        /// This returns the calculator the two system data block creators take as their second
        /// argument, while the factory above creates calculators instead.
        /// </summary>
        IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator();

        /// <summary>
        /// T must be a value type and is shared by the overall signature, the system signature and
        /// every entry of the dictionary that maps each block to its own signature.
        /// </summary>
        IFunctionalSignaturesBlockData<T> GetFunctionalSignaturesBlockData<T>(T overallFunctionalSignature,
            T functionalSystemSignature, IDictionary<IFBlock, T> blockSignatures) where T : struct;


        IBlockInterfaceAccessor GetBlockInterfaceAccessor();

        IDataTypeMapper GetDataTypeMapper();


        IDataMemberResolver GetDataMemberResolver();

        /// <summary>
        /// The calculation service itself, distinct from the calculator factories and the
        /// graph-sort strategy that follow.
        /// </summary>
        IFSignatureCalculation GetFSigCalulation();

        IFSignatureCalculatorFactory GetFSignatureCalculatorFactory();

        /// <summary>
        /// Returns the same interface type as GetFSignatureCalculatorFactory, so which calculator
        /// factory a caller gets depends only on which of the two methods it calls.
        /// </summary>
        IFSignatureCalculatorFactory GetFSystemSignatureCalculatorFactory();

        IFSignatureFactory GetFSignatureFactory();


        IFECalculationStrategy GetGraphSortFirstCalculationStrategy();

        /// <summary>
        /// A runtime group element is created from the group plus a global reference handler and a
        /// system blocks handler, in addition to its parent.
        /// </summary>
        IContainerFunctionalElement GetRuntimegroupFunctionalElement(
            IContainerFunctionalElement parentElement,
            IFRuntimegroup fRuntimegroup,
            IGlobalReferenceHandler globalReferenceHandler,
            ISystemBlocksHandler systemBlocksHandler);

        /// <summary>
        /// The program element takes no parent; it is built from the system blocks handler and an
        /// already created io wirings container.
        /// </summary>
        IContainerFunctionalElement GetFProgramFunctionalElement(
            ISystemBlocksHandler systemBlocksHandler,
            IContainerFunctionalElement ioWirings);

        /// <summary>
        /// estimatedCountOfChildrenBlocks is 3 when omitted; no organisation block object is passed
        /// here.
        /// </summary>
        IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(
            IContainerFunctionalElement parentElement,
            int estimatedCountOfChildrenBlocks = 3);

        /// <summary>
        /// The global references and system blocks containers are created without a parent
        /// argument.
        /// </summary>
        IContainerFunctionalElement GetGlobalReferences();

        IContainerFunctionalElement GetSystemBlocksFunctionalElement();

        IFunctionalElement GetDedicatedReferencesFunctionalElement(
            IContainerFunctionalElement parentElement,
            IReferenceHandler parentReferenceHandler);

        /// <summary>
        /// estimatedCountOfChildren is 3 when omitted.
        /// </summary>
        ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(
            IContainerFunctionalElement parentElement,
            int estimatedCountOfChildren = 3);

        IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentElement);

        /// <summary>
        /// A library code block element needs the library identifier accessor, which
        /// GetLibIdentifierAccessor can supply.
        /// </summary>
        ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(
            IContainerFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor);

        IFunctionalElement GetFlowFunctionalElement(ICodeBlockFunctionalElement parentElement);

        IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentElement,
            IIdentDataAccess identDataAccess,
            ILibIdentifierAccessor libIdentifierAccessor);

        /// <summary>
        /// Both system data block creators take a block interface signature calculator and return
        /// the narrower IDataBlockFunctionalElement type.
        /// </summary>
        IDataBlockFunctionalElement GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentElement,
            IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator);

        IDataBlockFunctionalElement GetModuleDriverSystemDataBlockFunctionalElement(
            IContainerFunctionalElement parentElement,
            IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator);

        IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement);

        IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement);

        /// <summary>
        /// Impact, DB-state impact and call creators need the declaring element; the DB-state and
        /// call variants also need ident data access, and the library call also needs the library
        /// identifier accessor.
        /// </summary>
        IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parent,
            IFunctionalElement declaringFunctionalElement);

        IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parent,
            IFunctionalElement declaringFunctionalElement,
            IIdentDataAccess identDataAccess);

        IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parent,
            IFunctionalElement declaringFunctionalElement,
            IIdentDataAccess identDataAccess);

        IFunctionalElement GetCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parent,
            IFunctionalElement declaringFunctionalElement,
            IIdentDataAccess identDataAccess,
            ILibIdentifierAccessor libIdentifierAccessor);

        /// <summary>
        /// Only isOrderRelevant is passed; no group name is taken, unlike the other factory's group
        /// creator.
        /// </summary>
        IFunctionalElement GetGroupFunctionalElement(
            IContainerFunctionalElement parentElement,
            bool isOrderRelevant);

        IFunctionalElement GetOperationFunctionalElement(IContainerFunctionalElement parentFElement);

        IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentFElement,
            IOperatorDescriptionData operatorDescriptionData);

        IFunctionalElement GetOperandFunctionalElement(
            IContainerFunctionalElement parentFElement,
            IOperandDescriptionData operandDescription);


        IFunctionalElement GetIoWiringsFunctionalElement(IContainerFunctionalElement parentElement);


        /// <summary>
        /// The generic creators from here on take TSource, a reference type implementing
        /// ISourceElement, that cannot be inferred from the parameters and must be stated
        /// explicitly; all take a code block element as parent.
        /// </summary>
        IFunctionalElement GetDefaultFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        /// <summary>
        /// Macro, tab operand, user call, library call, coded call and jump creators also take the
        /// library identifier accessor; the local data, DB access, output, neutral, label, proxy
        /// and default creators do not.
        /// </summary>
        IFunctionalElement GetMacroFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor)
            where TSource : class, ISourceElement;

        IFunctionalElement GetProxyFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        IFunctionalElement GetTabOperandFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor)
            where TSource : class, ISourceElement;

        IFunctionalElement GetUserCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor)
            where TSource : class, ISourceElement;

        IFunctionalElement GetLibCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor)
            where TSource : class, ISourceElement;

        IFunctionalElement GetCodedCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor)
            where TSource : class, ISourceElement;

        IFunctionalElement GetLocalDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        IFunctionalElement GetDBReadAccessFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        IFunctionalElement GetDBStateFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        IFunctionalElement GetOutputDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        IFunctionalElement GetNeutralFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        IFunctionalElement GetLabelFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement)
            where TSource : class, ISourceElement;

        /// <summary>
        /// The jump creator is the last generic creator and also takes the library identifier
        /// accessor, like the call creators.
        /// </summary>
        IFunctionalElement GetJumpFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement,
            ILibIdentifierAccessor libIdentifierAccessor)
            where TSource : class, ISourceElement;
    }
}
