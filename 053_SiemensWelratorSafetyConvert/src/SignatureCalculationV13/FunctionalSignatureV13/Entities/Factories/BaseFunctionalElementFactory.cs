/*
 * Builds and initializes every functional element of the signature tree apart from the
 * instruction-level ones, which are left to the abstract TryGetFunctionalElement. Nearly every
 * public method follows the same three steps: get an instance from the BL factory, fetch the
 * valid-signature mask for its FunctionalElementType from m_ValidSignatures, then call Initialize
 * with that type, the mask and a name or source object. The private helpers build child handlers,
 * such as system blocks, global references, I/O wirings and flow. The program, runtime group and
 * code block methods use them, and each child is created before its owner. The naming helpers at
 * the end derive element names from the declaring element or its ident data.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInterface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories
{
	/// <summary>
	/// This base factory is aware of all Initialization of needed functional elements.
	/// </summary>
	internal abstract class BaseFunctionalElementFactory : IFunctionalElementFactory
	{
		/// <summary>
		/// The fields for valid Signatures.
		/// </summary>
		protected readonly ValidSignatures m_ValidSignatures;

		/// <summary>
		/// <see cref="IFunctionalElementFactory.TryGetFunctionalElement{TSource}"/>
		/// </summary>
		public abstract bool TryGetFunctionalElement<TSource>(ICodeBlockFunctionalElement parentFElement, TSource sourceInstruction, out IFunctionalElement functionalElement) where TSource : class, ISourceElement;

		/// <summary>
		/// The BL factory for creation of need object instances.
		/// </summary>
		protected IFunctionalSignatureBlFactory BLFactory { get; private set; }

		/// <summary>
		/// Constructor with all needed dependencies
		/// </summary>
		/// <param name="blFactory"> The provider of BL factories for object instance creation and initialization.</param>
		protected BaseFunctionalElementFactory(IFunctionalSignatureBlFactory blFactory)
		{
			// A null BL factory is rejected at once; every creation method and the derived
			// constructor depend on BLFactory.
			if (blFactory == null)
				throw new ArgumentNullException("blFactory");

			BLFactory = blFactory;
			m_ValidSignatures = new ValidSignatures();
		}

		#region IFunctionalElementFactory

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetDedicatedReferencesFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentFElement, IReferenceHandler parentReferenceHandler, string name)
		{
			// The element is created with the parent's reference handler and is named by the
			// caller.
			var dedicatedReferences = BLFactory.GetDedicatedReferencesFunctionalElement(parentFElement, parentReferenceHandler);
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.DedicatedReference);
			dedicatedReferences.Initialize(FunctionalElementType.DedicatedReference, validSignatureMask, name);
			return dedicatedReferences;
		}

		private IContainerFunctionalElement GetGlobalReferencesFunctionalElement(string name)
		{
			// The global references element gets no parent from this factory; the runtime group
			// that receives it as a handler is created afterwards.
			var globalReferences = BLFactory.GetGlobalReferences();
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.GlobalReference);
			globalReferences.Initialize(FunctionalElementType.GlobalReference, validSignatureMask, name);
			return globalReferences;
		}

		private IContainerFunctionalElement GetSystemBlocksFunctionalElement(string name)
		{
			// Used by both the program and the runtime group, each with its own name, so each
			// owner gets a separate system blocks element.
			var systemBlocks = BLFactory.GetSystemBlocksFunctionalElement();
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemBlocks);
			systemBlocks.Initialize(FunctionalElementType.SystemBlocks, validSignatureMask, name);
			return systemBlocks;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetFProgramFunctionalElement"/>
		/// </summary>
		public IContainerFunctionalElement GetFProgramFunctionalElement()
		{
			// The system blocks and I/O wiring handlers must exist before the program element,
			// because the BL factory takes them as constructor arguments; the casts throw
			// InvalidCastException if the helpers return elements lacking these interfaces.
			ISystemBlocksHandler systemBlocks = (ISystemBlocksHandler)GetSystemBlocksFunctionalElement("FProg_SystemBlocks");
			// The I/O wirings element is built with a null parent, since the program that will own
			// it does not exist yet.
			IContainerFunctionalElement ioWiringsHandler = (IContainerFunctionalElement)GetIoWiringsFunctionalElement(null, "FProg_IoWirings");
			// The program element takes the fixed name "FProgram"; its two handlers are named
			// "FProg_SystemBlocks" and "FProg_IoWirings".
			var fProgram = BLFactory.GetFProgramFunctionalElement(systemBlocks, ioWiringsHandler);
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FProgram);
			fProgram.Initialize(FunctionalElementType.FProgram, validSignatureMask, "FProgram");
			return fProgram;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetRuntimegroupFunctionalElement"/>
		/// </summary>
		public IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, Safety.Interface.FOM.IFRuntimegroup runtimegroup)
		{
			// Each runtime group gets its own "Rtg_SystemBlocks" and "GlobalReferences" handlers,
			// built before the group itself so they can be handed to the BL factory.
			ISystemBlocksHandler systemBlocks = (ISystemBlocksHandler)GetSystemBlocksFunctionalElement("Rtg_SystemBlocks");
			IGlobalReferenceHandler globalReferencesHandler = (IGlobalReferenceHandler)GetGlobalReferencesFunctionalElement("GlobalReferences");
			var runtimeGroup = BLFactory.GetRuntimegroupFunctionalElement(parentElement, runtimegroup, globalReferencesHandler, systemBlocks);
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Runtimegroup);
			// The runtime group element is named after the source runtime group; a null
			// runtimegroup fails here at the latest, on reading Name.
			runtimeGroup.Initialize(FunctionalElementType.Runtimegroup, validSignatureMask, runtimegroup.Name);
			return runtimeGroup;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetFOrganisationBlockFunctionalElement"/>
		/// </summary>
		public IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFOrganisationBlock block, int estimatedCountOfChildrenBlocks = 3)
		{
			// The estimated child count only sizes the element's storage; three is used when the
			// caller gives none.
			var fob = BLFactory.GetFOrganisationBlockFunctionalElement(parentFElement, estimatedCountOfChildrenBlocks);
			// Initialization goes through IFobFunctionalElement, because it also takes the source
			// block, which the plain container Initialize does not accept.
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.FOB);
			((IFobFunctionalElement)fob).Initialize(FunctionalElementType.FOB,
			                                        validSignatureMask,
			                                        block.Name,
			                                        block);

			return fob;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetCodeBlockFunctionalElement"/>
		/// </summary>
		public ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlockExtension block, int estimatedCountOfChildren = 3)
		{
			var codeBlock = BLFactory.GetCodeBlockFunctionalElement(parentFElement, estimatedCountOfChildren);
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CodeBlock);
			// The flow argument is evaluated before Initialize runs, so the flow element is
			// created with this code block as parent while the block is still uninitialized.
			codeBlock.Initialize(FunctionalElementType.CodeBlock,
			                     validSignatureMask,
			                     block,
			                     GetFlowFunctionalElement(codeBlock));
			return codeBlock;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetDataBlockFunctionalElement"/>
		/// </summary>
		public IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock block)
		{
			var dataBlock = BLFactory.GetDataBlockFunctionalElement(parentFElement);
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.DataBlock);
			dataBlock.Initialize(FunctionalElementType.DataBlock,
			                     validSignatureMask,
			                     block);

			return dataBlock;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetLibraryCodeBlockFunctionalElement"/>
		/// </summary>
		public ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFLibraryBlock block)
		{
			// Library code blocks receive the Lib identifier accessor from the BL factory, while
			// user code blocks above do not.
			var libraryCodeBlock = BLFactory.GetLibraryCodeBlockFunctionalElement(parentFElement, BLFactory.GetLibIdentifierAccessor());
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.LibCodeBlock);
			libraryCodeBlock.Initialize(FunctionalElementType.LibCodeBlock,
			                            validSignatureMask,
			                            block);

			return libraryCodeBlock;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetSystemCodeBlockFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IIdentDataAccess identDataAccess)
		{
			// The system code block is named by the ident's FETypeName; it shares the SystemBlock
			// mask with both system data block methods below.
			var systemCodeBlock = BLFactory.GetSystemCodeBlockFunctionalElement(parentFElement, identDataAccess, BLFactory.GetLibIdentifierAccessor());
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemBlock);
			systemCodeBlock.Initialize(FunctionalElementType.SystemBlock,
			                           validSignatureMask,
			                           identDataAccess.FETypeName);

			return systemCodeBlock;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetSystemDataBlockFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock dataBlock)
		{
			// The system data block is built with the BL factory's block interface signature
			// calculator and initialized from the data block itself, not from a name.
			var systemDataBlock = BLFactory.GetSystemDataBlockFunctionalElement(parentFElement, BLFactory.GetBlockInterfaceSignatureCalculator());
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemBlock);
			systemDataBlock.Initialize(FunctionalElementType.SystemBlock,
			                           validSignatureMask,
			                           dataBlock);
			return systemDataBlock;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetModuleDriverSystemDataBlockFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetModuleDriverSystemDataBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFDataBlock dataBlock)
		{
			// Same steps as the system data block, but the element comes from the module driver
			// creator of the BL factory.
			var systemDataBlock = BLFactory.GetModuleDriverSystemDataBlockFunctionalElement(parentFElement, BLFactory.GetBlockInterfaceSignatureCalculator());
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.SystemBlock);
			systemDataBlock.Initialize(FunctionalElementType.SystemBlock,
			                           validSignatureMask,
			                           dataBlock);
			return systemDataBlock;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetReferenceObjectFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
		{
			// The element type comes from the declaring element, which must implement
			// IReferenceObjectOwner or the cast throws InvalidCastException;
			// AttributedReferenceObjectOwnerFunctionalElement reports ReferenceObject unless a
			// subclass overrides it.
			FunctionalElementType type = ((IReferenceObjectOwner)declaringFElement).GetReferenceObjectType();
			int validSignatures = m_ValidSignatures.GetSignatureMaskByType(type);
			var refObjectFElement = BLFactory.GetReferenceObjectFunctionalElement(parentFElement);
			// The reference object takes over the declaring element's Name through
			// GetReferenceObjectName.
			refObjectFElement.Initialize(type, validSignatures, GetReferenceObjectName(declaringFElement));
			return refObjectFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetDBReferenceObjectFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
		{
			FunctionalElementType type = ((IReferenceObjectOwner)declaringFElement).GetReferenceObjectType();
			int validSignatures = m_ValidSignatures.GetSignatureMaskByType(type);
			// The BL factory must return a DBReferenceObjectFunctionalElement, because only that
			// class offers the Initialize overload with a data type identifier.
			var refObjectFElement = (DBReferenceObjectFunctionalElement)BLFactory.GetDBReferenceObjectFunctionalElement(parentFElement);
			// Besides type, mask and name, the element gets the common data type identifier that
			// the mapper gives for DB_ANY.
			refObjectFElement.Initialize(type, validSignatures, GetReferenceObjectName(declaringFElement), 
				BLFactory.GetDataTypeMapper().GetCommonDataTypeIdentifier(Lang.Types.DOLExternal.TypeSystem.TypeClass.DB_ANY));
			return refObjectFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetImpactFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.ImpactData);
			// The declaring element must also implement IIdentOwner, because the impact name is
			// built from its ident's variable name.
			var impactFelement = (ImpactFunctionalElement)BLFactory.GetImpactFunctionalElement(parentFElement, declaringFElement);
			impactFelement.Initialize(FunctionalElementType.ImpactData,
			                          validSignatureMask,
			                          GetImpactObjectName((IIdentOwner)declaringFElement));
			return impactFelement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetDBStateImpactFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.DBStateImpact);
			// The DB state impact is named by the ident's FETypeName, read through
			// GetDBStateObjectName.
			var impactFElement = (DBStateImpactFunctionalElement)BLFactory.GetDBStateImpactFunctionalElement(parentFElement, declaringFElement, identDataAccess);
			impactFElement.Initialize(FunctionalElementType.DBStateImpact,
			                          validSignatureMask,
			                          GetDBStateObjectName(identDataAccess));
			return impactFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetCalledUserBlockFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CalledBlock);
			// User and library called blocks share the CalledBlock mask and both take FETypeName
			// as name; they differ only in the concrete class and in the Lib identifier accessor
			// passed for library blocks.
			var calledBlockFElement = (CalledBlockFunctionalElement)BLFactory.GetCalledUserBlockFunctionalElement(parentFElement, declaringFElement, identDataAccess);
			calledBlockFElement.Initialize(FunctionalElementType.CalledBlock,
			                               validSignatureMask,
			                               identDataAccess.FETypeName);
			return calledBlockFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetCalledLibBlockFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.CalledBlock);
			var calledBlockFElement = (CalledLibBlockFunctionalElement)BLFactory.GetCalledLibBlockFunctionalElement(parentFElement, declaringFElement, identDataAccess, BLFactory.GetLibIdentifierAccessor());
			calledBlockFElement.Initialize(FunctionalElementType.CalledBlock,
			                               validSignatureMask,
			                               identDataAccess.FETypeName);
			return calledBlockFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetGroupFunctionalElement"/>
		/// </summary>
		public IContainerFunctionalElement GetGroupFunctionalElement(IContainerFunctionalElement parentFElement, bool isOrderRelevant, string name)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Group);
			// The order flag goes to the BL factory at creation; the name is set in Initialize.
			var groupFElement = (GroupFunctionalElement)BLFactory.GetGroupFunctionalElement(parentFElement, isOrderRelevant);
			groupFElement.Initialize(FunctionalElementType.Group,
			                         validSignatureMask,
			                         name);
			return groupFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetOperationFunctionalElement"/>
		/// </summary>
		public IContainerFunctionalElement GetOperationFunctionalElement(IContainerFunctionalElement parentFElement, string name)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Operation);
			var operationFElement = (OperationFunctionalElement)BLFactory.GetOperationFunctionalElement(parentFElement);
			operationFElement.Initialize(FunctionalElementType.Operation,
			                             validSignatureMask,
			                             name);
			return operationFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetOperatorFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentFElement, string name, IOperatorDescriptionData operatorDescriptionData)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Operator);
			// The operator description is bound at creation, and the element name is passed
			// separately to Initialize.
			var operatorFElement = (OperatorFunctionalElement)BLFactory.GetOperatorFunctionalElement(parentFElement, operatorDescriptionData);
			operatorFElement.Initialize(FunctionalElementType.Operator,
			                            validSignatureMask,
			                            name);
			return operatorFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetOperandFunctionalElement"/>
		/// </summary>
		public IFunctionalElement GetOperandFunctionalElement(IContainerFunctionalElement parentFElement, string name, IOperandDescriptionData operandDescription)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Operand);
			// Like the operator, the operand receives its description data from the BL factory
			// call and its name from Initialize.
			var operandFElement = (OperandFunctionalElement)BLFactory.GetOperandFunctionalElement(parentFElement, operandDescription);
			operandFElement.Initialize(FunctionalElementType.Operand,
			                           validSignatureMask,
			                           name);
			return operandFElement;
		}

		private IFunctionalElement GetIoWiringsFunctionalElement(IContainerFunctionalElement parentFElement, string name)
		{
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.IoWirings);
			// Called only from GetFProgramFunctionalElement, which passes a null parent.
			var ioWiringsFElement = (IoWiringsFunctionalElement)BLFactory.GetIoWiringsFunctionalElement(parentFElement);
			ioWiringsFElement.Initialize(FunctionalElementType.IoWirings,
			                             validSignatureMask,
			                             name);
			return ioWiringsFElement;
		}

		/// <summary>
		/// The flow element always receives the fixed name "Flow", one per code block.
		/// </summary>
		private IFunctionalElement GetFlowFunctionalElement(ICodeBlockFunctionalElement parentFElement)
		{
			var flowFElement = BLFactory.GetFlowFunctionalElement(parentFElement);
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.Flow);
			flowFElement.Initialize(FunctionalElementType.Flow,
			                        validSignatureMask,
			                        "Flow");

			return flowFElement;
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetBlockInterfaceAccessor"/>
		/// </summary>
		public IBlockInterfaceAccessor GetBlockInterfaceAccessor()
		{
			// Forwards to the BL factory without initialization, since an accessor is not a
			// functional element.
			return BLFactory.GetBlockInterfaceAccessor();
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetOperandDescriptionData"/>
		/// </summary>
		public IOperandDescriptionData GetOperandDescriptionData(System.Collections.Generic.IEnumerable<uint> instanceIdentifiers, string fieldname, string debugInfo = "")
		{
			// A new description object is built on each call, from the given identifiers, field
			// name and debug text.
			return new OperandDescriptionData(instanceIdentifiers, fieldname, debugInfo);
		}

		/// <summary>
		/// <see cref="IFunctionalElementFactory.GetOperatorDescriptionData"/>
		/// </summary>
		public IOperatorDescriptionData GetOperatorDescriptionData(uint operatorIdentifier, string debugInfo = "")
		{
			// Like operands, each operator description is a new instance made from the identifier
			// and debug text.
			return new OperatorDescriptionData(operatorIdentifier, debugInfo);
		}

		#endregion IFunctionalElementFactory
		#region Naming
		private string GetReferenceObjectName(IFunctionalElement referencedElement)
		{
			return referencedElement.Name;
		}

		private string GetImpactObjectName(IIdentOwner declaringElement)
		{
			// Prefixes the cleaned variable name with "Imp_"; for example a variable name that
			// GetCleanName leaves as "Speed" gives "Imp_Speed".
			return String.Format("Imp_{0}", IdentNameFormatter.GetCleanName(declaringElement.IdentDataAccess.VariableName));
		}

		private string GetDBStateObjectName(IIdentDataAccess identDataAccess)
		{
			return identDataAccess.FETypeName;
		}	
		#endregion		
	}
}
