/*
 * Resolves the operands of one functional element through a plain operand context, handing each
 * operand in turn to the subclass hook ResolveSingleParameter. Resolve only checks the context
 * type and loops; subclasses decide what each operand becomes and which block interface section it
 * belongs to. The protected helpers are shared by those subclasses: they build implicit converter
 * elements and mapped elements through the parser handler's TryCreateFunctionalElement, and test
 * whether the accessed member of a called library block is a diagnosis member or a special member.
 */
using System;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal abstract class BasePlainOperandResolver : IOperandResolver<IFNode, IFNode>
	{
		/// <summary>
		/// Chosen by each subclass and used to pick the block interface section the operands are
		/// checked against; PlainInOutResolver returns InOut here.
		/// </summary>
		protected abstract BlockInterfaceSectionEnum BlockInterfaceSection { get; }

		public void Resolve(IParserContext<IFNode> parserContext, IParserHandlerActions parserHandler,
			IFunctionalElement functionalElement, IOperandContext<IFNode> operandContext)
		{
			// Only the context is type-checked; the handler is cast inside the loop, so a handler
			// that does not implement IPlainParserHandlerActions throws InvalidCastException on
			// the first operand, and an empty operand list does nothing at all.
			if (!(operandContext is IPlainOperandContext))
			{
				throw new ArgumentException("Parameter is not of needed type 'IPlainOperandContext'", "operandContext");
			}
			foreach (IFNode operand in operandContext.Operands)
			{
				ResolveSingleParameter(parserContext, (IPlainParserHandlerActions) parserHandler, functionalElement,
					operand, (IPlainOperandContext) operandContext);
			}
		}

		protected abstract void ResolveSingleParameter(IParserContext<IFNode> parserContext,
			IPlainParserHandlerActions parserHandler, IFunctionalElement operationFe, IFNode param,
			IPlainOperandContext operandContext);

		protected bool IsValidTypeForImplicitConverter(TypeClass opType)
		{
			// Only WORD and DWORD qualify; every other type class returns false.
			return opType == TypeClass.DT_WORD || opType == TypeClass.DT_DWORD;
		}

		protected TypeClass FindOperandTypeForConnectedNode(
			IAttributedFunctionalElement<IFNodeInfo> baseAttrFe, IAttributedFunctionalElement<IFNodeInfo> connectedAttrFe)
		{
			// The base element's source must implement IContactTypeFindable, otherwise the cast
			// throws InvalidCastException; the connected element's source node is passed to it to
			// find the operand type.
			return
				((IContactTypeFindable)baseAttrFe.SourceData.SourceElement).FindOperandTypeForContactNode(connectedAttrFe.SourceData.SourceElement);
		}

		protected IAttributedFunctionalElement<IFNodeInfo> CreateImplicitConverter(
			IParserContext<IFNode> context,
			IPlainParserHandlerActions parserHandler, IAttributedFunctionalElement<IFNodeInfo> operationAttrFe,
			IAttributedFunctionalElement<IFNodeInfo> inputAttrFe, TypeClass srcType, TypeClass destType)
		{
			// The converter node is built from the current block's plain source block extension,
			// the source and destination types, and the source data of both the input and the
			// operation.
			IFNodeInfo implicitConverterFNode = parserHandler.FNodeInfoFactory.GetImplicitConverterFNode(
				context.CurrentBlockElement.FBlock.GetFBlockExtension<IFPlainSourceBlock>(), srcType, destType,
				inputAttrFe.SourceData, operationAttrFe.SourceData);
			IFunctionalElement functionalElement;
			if (parserHandler.TryCreateFunctionalElement(context, implicitConverterFNode, out functionalElement))
			{
				// The result is cast with as, so an element that is created but not attributed is
				// returned as null rather than raising the exception below.
				return functionalElement as IAttributedFunctionalElement<IFNodeInfo>;
			}
			throw new FunctionalSignatureException(
				$"A converter functionalelement for nodetype '{implicitConverterFNode.GateType}' could not be created");
		}

		protected IAttributedFunctionalElement<IFNodeInfo> CreateDestinationTypeMappedFunctionalElement(
			IParserContext<IFNode> context, IPlainParserHandlerActions parserHandler,
			IFNodeInfo mappedSourceNodeInfo)
		{
			IFunctionalElement functionalElement;
			if (parserHandler.TryCreateFunctionalElement(context, mappedSourceNodeInfo, out functionalElement))
			{
				return functionalElement as IAttributedFunctionalElement<IFNodeInfo>;
			}
			throw new FunctionalSignatureException(
				$"A functionalelement for nodetype '{mappedSourceNodeInfo.GateType}' could not be created");
		}

		/// <summary>
		/// Returns true only when the operation is an InvokeLib or InvokeLibCommBlock element that
		/// also implements IBlockCaller and the block interface accessor reports the member as a
		/// diagnosis member; every other case returns false.
		/// </summary>
		protected bool IsAccessToStandardDiagnosisMemberOfLibrarySourceBlock(
			IPlainParserHandlerActions parserHandler,
			IFunctionalElement operationFe,
			BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode fNode, IFNodeInfo nodeInfo)
		{
			if (operationFe.FEType == FunctionalElementType.InvokeLib ||
			    operationFe.FEType == FunctionalElementType.InvokeLibCommBlock)
			{
				IBlockCaller blockCaller = operationFe as IBlockCaller;
				if (blockCaller != null)
				{
					IOfflineBlockBase calledBlock =
						((ICallIdentDataAccess) blockCaller.CalledBlockIdentDataAccess).CalledBlock;
					return
						parserHandler.FunctionalSignatureBlFactory.GetBlockInterfaceAccessor().IsDiagnosisMember(
							calledBlock,
							blockInterfaceSectionEnum, fNode, nodeInfo);
				}
			}
			return false;
		}

		/// <summary>
		/// Same gate as the diagnosis check, but it asks the block interface accessor whether the
		/// member is a special library block member.
		/// </summary>
		protected bool IsAccessToSpecialMemberOfLibrarySourceBlock(IPlainParserHandlerActions parserHandler,
			IFunctionalElement operationFe,
			BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode fNode, IFNodeInfo nodeInfo)
		{
			if (operationFe.FEType == FunctionalElementType.InvokeLib ||
			    operationFe.FEType == FunctionalElementType.InvokeLibCommBlock)
			{
				IBlockCaller blockCaller = operationFe as IBlockCaller;
				if (blockCaller != null)
				{
					IOfflineBlockBase calledBlock =
						((ICallIdentDataAccess) blockCaller.CalledBlockIdentDataAccess).CalledBlock;
					return
						parserHandler.FunctionalSignatureBlFactory.GetBlockInterfaceAccessor().IsSpecialLibBlockMember(
							calledBlock,
							blockInterfaceSectionEnum, fNode, nodeInfo);
				}
			}
			return false;
		}
	}
}
